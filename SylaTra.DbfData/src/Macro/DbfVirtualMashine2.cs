/*
 * Keeps a list of DbfModule objects, created empty on first read of Modules, along with a
 * separately assigned start-up module. Dispose empties that list and drops it.
 */
using System;
using System.Collections.Generic;
using SylaTra.DbfData;

namespace SylaTra.DbfData.Macro
{
	internal sealed class DbfVirtualMashine2 : IDisposable
	{
		private List<DbfModule> _Modules;
		public List<DbfModule> Modules
		{
			// The list is created lazily, so reading Modules never yields null. Even after the
			// setter or Dispose stores null, the next read builds a fresh empty list.
			get
			{
				if (_Modules == null)
				{
					_Modules = new List<DbfModule>();
				}
				return _Modules;
			}
			set { _Modules = value; }
		}

		public DbfModule StartUpModule;

		public void Execute(DbfModule module)
		{
			;	//Ничего не выполняем. (Хит!)
		}

        public void Execute(DbfModule module, string mainFunction)
        {
        }

		#region IDisposable Members

		public void Dispose()
		{
			if (_Modules != null)
			{
				_Modules.Clear();
				_Modules = null;
			}
		}

		#endregion
	}
}
