/*
 * Represents a function-call term in the parsed macro, adding a reserved flag and a parameter
 * expression to the token and word that the base term is built from.
 */
using System.Windows.Forms;

namespace SylaTra.DbfData.Macro
{
    /// <summary>
    /// DbfTermFunction.
    /// </summary>
    class DbfTermFunction : DbfTerm
    {
        //プロパティー
        public bool IsReserved = false;
		
        /// <summary>
        /// Params is a plain pass-through to _Params with no checks, so callers can store or read
        /// null.
        /// </summary>
        public DbfExpr Params
        {
            set
            {
				_Params = value;
            }
            get
            {
				return _Params;
			}
        }
    	
        /// <summary>
        /// Stays null until Params is assigned, so a freshly constructed function term has no
        /// parameter expression.
        /// </summary>
        private DbfExpr _Params = null;

        #region 生成処理
        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="token">Tokens</param>
        /// <param name="word">DbfWord</param>
        public DbfTermFunction(Tokens token, DbfWord word):base(token, word)
        {

        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="token">Tokens</param>
        /// <param name="name">名前</param>
        /// <param name="word">DbfWord</param>
        public DbfTermFunction(Tokens token, string name, DbfWord word):base(token, name, word)
        {

        }
        #endregion
    }
}
