using dotNetPOS.Libraries.DAL;

namespace dotNetPOS.Libraries.BLL
{
    /// <summary>
    /// 业务层基类. The data layer opens item.db and sale.db when it is made, so it is made on first
    /// use: RetailGlobal creates its PosBll while the type initializes, before the POS program has
    /// created the local databases.
    /// </summary>
    public class BllBase
    {
        private PosDal _posDal = null;

        protected internal PosDal _dal
        {
            get
            {
                if (_posDal == null) _posDal = new PosDal();
                return _posDal;
            }
        }
    }
}
