/*
 * Provides a DataGridView button column whose cells can be shown as disabled. The column installs
 * the custom cell as its template, so the grid clones that template for new cells, and Clone
 * carries the Enabled flag across. While enabled, painting is left entirely to the standard button
 * cell. While disabled, the cell draws its own background, border, a greyed push button and grey
 * text.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ZenroRen
{
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            // New rows get their cells by cloning this template, which is why Clone must copy
            // Enabled.
            this.CellTemplate = new DataGridViewDisableButtonCell();
        }
    }

    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        /// <summary>
        /// Defaults to true in the constructor; setting Enabled only stores the flag, and the
        /// change shows the next time the cell is painted.
        /// </summary>
        private bool enabledValue;
        /// <summary>
        /// Caption used only when drawing the disabled button; it is latched from FormattedValue
        /// the first time it is empty at paint.
        /// </summary>
        private string _Text;
        public bool Enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }


        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        // Override the Clone method so that the Enabled property is copied.
        public override object Clone()
        {
            DataGridViewDisableButtonCell cell =
                (DataGridViewDisableButtonCell)base.Clone();
            // Only Enabled is copied; a clone starts with an empty _Text and refills it from its
            // own FormattedValue at first paint.
            cell.Enabled = this.Enabled;
            return cell;
        }

        public DataGridViewDisableButtonCell()
            : base()
        {
            this.enabledValue = true;
        }

        protected override void Paint(Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value,
            object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Once _Text is set, later changes to the cell value do not update the disabled
            // caption unless Text is assigned again.
            if (string.IsNullOrEmpty(_Text))
                _Text = (string)this.FormattedValue;

            // Disabled cells skip base.Paint, so every part to appear must be drawn here, and only
            // the parts requested in paintParts are drawn.
            if (!enabledValue)
            {
                // Draw the cell background, if specified.
                if ((paintParts & DataGridViewPaintParts.Background)
                    == DataGridViewPaintParts.Background)
                {
                    SolidBrush cellBackground =
                        new SolidBrush(cellStyle.BackColor);
                    graphics.FillRectangle(cellBackground, cellBounds);
                    cellBackground.Dispose();
                }

                // Draw the cell borders, if specified.
                if ((paintParts & DataGridViewPaintParts.Border)
                    == DataGridViewPaintParts.Border)
                {
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle,
                        advancedBorderStyle);
                }

                // Calculate the area in which to draw the button.
                Rectangle buttonArea = cellBounds;
                // BorderWidths gives the left, top, right and bottom widths in X, Y, Width and
                // Height; with a 1-pixel right and bottom border, a 100 by 24 cell yields a 99 by
                // 23 button.
                Rectangle buttonAdjustment =
                    this.BorderWidths(advancedBorderStyle);
                buttonArea.X += buttonAdjustment.X;
                buttonArea.Y += buttonAdjustment.Y;
                buttonArea.Height -= buttonAdjustment.Height;
                buttonArea.Width -= buttonAdjustment.Width;

                // Draw the disabled button.
                ButtonRenderer.DrawButton(graphics, buttonArea,
                    System.Windows.Forms.VisualStyles.PushButtonState.Disabled);

                // Draw the disabled button text.
                if (this.FormattedValue is string)
                {
                    // The text is drawn in GrayText over the disabled button, using the grid's
                    // font, only when the formatted value is a string.
                    TextRenderer.DrawText(graphics, Text,
                        this.DataGridView.Font, buttonArea, SystemColors.GrayText);
                }
            }
            else
            {
                // The button cell is enabled, so let the base class
                // handle the painting.
                base.Paint(graphics, clipBounds, cellBounds, rowIndex,
                    elementState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
            }
        }
    }
}
