/*
 * Holds a fixed, lazily built schema catalogue that maps two table names to ordered lists of
 * column definitions. Each definition records a column's name, SQL type, length, decimal digits
 * and nullability. The first read of TableColumnList fills the backing field `_TableColumnList`,
 * and every later read returns that same dictionary instance. Callers therefore share one mutable
 * dictionary, and any change one caller makes is seen by all the others.
 */
namespace ZenroRen.Common
{
    using System.Collections.Generic;
    using ZenroRen.Model;
    public partial class DBSqlConstant
    {
        /// <summary>
        /// Maps a table name to its columns in declaration order; the list position is the only
        /// record of column order.
        /// </summary>
        public static Dictionary<string, List<ColumnInfo>> TableColumnList
        {
            get
            {
                // The catalogue is built only while the backing field is null, so the two Add
                // calls below run once per process and are not repeated on later reads.
                if (_TableColumnList == null)
                {
                    // Dictionary.Add throws on a duplicate key, so each table name may be added
                    // only once in this block.
                    _TableColumnList = new Dictionary<string, List<ColumnInfo>>();
                    // Master table with 16 columns; Sheet_no is the only column marked NOT NULL,
                    // and every other entry carries the text "NULL".
                    _TableColumnList.Add(
                        "T_pm_sheet_master_saas",
                        new List<ColumnInfo> {
                            new ColumnInfo {
                                // NullValue holds the nullability as keyword text rather than a
                                // bool; datetime entries set no Length, and numeric entries pair
                                // Length 16 with digits 4, the shape of an SQL numeric(16,4).
                                Name="Cust_no",Type="varchar",Length=32,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Sheet_no",Type="varchar",Length=30,NullValue="NOT NULL"
                            },
                            new ColumnInfo {
                                Name="Voucher_no",Type="varchar",Length=30,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Trans_no",Type="char",Length=2,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Branch_no",Type="char",Length=6,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Supcust_no",Type="varchar",Length=20,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Work_date",Type="datetime",NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Valid_date",Type="datetime",NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Sheet_amt",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Address",Type="varchar",Length=255,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Memo",Type="varchar",Length=255,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Order_status",Type="char",Length=1,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Saas_status",Type="char",Length=1,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Update_time",Type="datetime",NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Status_date",Type="datetime",NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Com_flag",Type="char",Length=1,NullValue="NULL"
                            }
                        });

                    // Detail table with 18 columns, mostly numeric(16,4) quantities and prices
                    // alongside descriptive item fields.
                    _TableColumnList.Add(
                        "T_pm_sheet_detail_saas",
                        new List<ColumnInfo> {
                            new ColumnInfo {
                                // Cust_no and Sheet_no are defined exactly as in the master table
                                // (varchar 32 nullable, varchar 30 NOT NULL), so a value that fits
                                // one table fits the other.
                                Name="Cust_no",Type="varchar",Length=32,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Sheet_no",Type="varchar",Length=30,NullValue="NOT NULL"
                            },
                            new ColumnInfo {
                                Name="Item_no",Type="char",Length=20,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Item_clsno",Type="varchar",Length=12,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Item_name",Type="varchar",Length=40,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Item_brand",Type="varchar",Length=20,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Unit_no",Type="varchar",Length=20,NullValue="NULL"
                            },
                             new ColumnInfo {
                                Name="Item_size",Type="varchar",Length=20,NullValue="NULL"
                            }, new ColumnInfo {
                                Name="Product_area",Type="varchar",Length=20,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Order_qty",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Real_qty",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Large_qty",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="orgi_price",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="valid_price",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Gift_num",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Sub_amt",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Tax",Type="numeric",Length=16,digits=4,NullValue="NULL"
                            },
                            new ColumnInfo {
                                Name="Com_flag",Type="char",Length=1,NullValue="NULL"
                            }

                        });
                }
                // Returns the shared instance itself, not a copy.
                return _TableColumnList;
            }
        }
    }
}
