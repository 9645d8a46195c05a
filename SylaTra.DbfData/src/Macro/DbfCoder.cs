/*
 * Holds the token containers, a field type record and a launcher for the macro debug form.
 * DbfTokenCollection and DbfTokenLines wrap CollectionBase with a typed Add and indexer. Each
 * DbfTokenLine creates its own DbfTokenCollection the first time it is read.
 */
using System;
using System.Collections;

namespace SylaTra.DbfData.Macro
{
	internal static class CodeDebugger
	{
		/// <summary>
		/// Constructs the debug form with the code items and functor; the new instance is not kept
		/// here.
		/// </summary>
		public static void  Run(CodeItems Items,object Functor)
		{
			new WhitePage.Forms.frmDebug(Items,Functor);
		}
	}

	internal sealed class DbfToken
	{
		public DbfTokenType Type;
		public DbfTokens Token;
		public int Offset;
		public string Value;
	}

	internal sealed class DbfTokenCollection : System.Collections.CollectionBase
	{
		public DbfToken Add (DbfTokenType Type, DbfTokens Token, int Offset, string Value)
		{
			DbfToken el = new DbfToken();
			el.Offset = Offset;
			el.Token = Token;
			el.Type = Type;
			// Keyword tokens keep a null Value, so code reading a keyword must use Token.
			if ( el.Type != DbfTokenType.KeyWord)
				el.Value = Value;
			this.List.Add(el);
			return el;
		}

		public DbfToken	this[int index]
		{
			get
			{
				return (DbfToken) this.List[index];
			}
		}
	}

	internal sealed class DbfTokenLine
	{
		public int Line;
		public string Source;
		private DbfTokenCollection _Tokens = null;

		public DbfTokenCollection Tokens
		{
			get
			{
				// Created on first read, so the getter never returns null; setting null makes the
				// next read start an empty collection.
				if (_Tokens == null)
					_Tokens = new DbfTokenCollection();
				return _Tokens;
			}
			set
			{
				_Tokens = value;
			}
		}
	}

	internal sealed class DbfTokenLines : System.Collections.CollectionBase
	{
		public DbfTokenLine Add ()
		{
			DbfTokenLine el = new DbfTokenLine();
			this.List.Add(el);
			return el;
		}

		public DbfTokenLine	this[int index]
		{
			get
			{
				return (DbfTokenLine) this.List[index];
			}
		}
	}

	internal class DbfFieldType
	{
		public DbfTerm Name;
		public DbfTerm Length;
		public DbfTerm Decimals;
		/// <summary>
		/// Length and Decimals stay null when one of the shorter constructors is used.
		/// </summary>
		public DbfFieldType(DbfTerm name)
		{
			Name = name;
		}
		public DbfFieldType(DbfTerm name, DbfTerm len)
		{
			Name = name;
			Length = len;
		}
		public DbfFieldType(DbfTerm name, DbfTerm len,DbfTerm dec)
		{
			Name = name;
			Length = len;
			Decimals = dec;
		}
	}

}
