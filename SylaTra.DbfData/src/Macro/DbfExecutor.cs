/*
 * Runs compiled macro code as a stack machine. Each Step executes the CodeItem at index i, pushes
 * and pops operands on a shared object stack, and moves i forward or to a jump target. Method-call
 * opcodes resolve names on the functor object by reflection through Call. Field reads and writes
 * go out through the OnGetFieldValue and OnSetFieldValue events, which must be attached before
 * code that uses them runs. Execute resets the state, steps until Step returns false, and returns
 * the only stack value, or null when the stack does not hold exactly one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace SylaTra.DbfData.Macro
{
	internal class DbfExecutor
	{
		public delegate void EventGetFieldValue (string name,ref object value );
		public delegate void EventSetFieldValue (string name,object value);
		public event EventGetFieldValue OnGetFieldValue;
		public event EventSetFieldValue OnSetFieldValue;
		string _ErrorText;

		private bool _CaseSens = true;
		public bool CaseSens
		{
			get { return _CaseSens; }
			set { _CaseSens = value; }
		}
		public DbfExecutor()
		{
			i = 0;
			stack = new Stack<object>();
		}
		/// <summary>
		/// Step and StepIndex read _pcode, which only this constructor or Execute sets; after the
		/// parameterless constructor, call Execute first.
		/// </summary>
		public DbfExecutor(CodeItems Items,object Functor)
		{
			_pcode = Items;
			_Object = Functor;
			if ( _Object != null )
				_ObjectType = Functor.GetType();
			i = 0;
			stack = new Stack<object>();
		}
		private Type	_ObjectType;
		private object _Object;
		private CodeItems _pcode;
		private int i;
		Stack< object > stack;
		public Stack< object > Stack
		{
			get {	return stack; }
		}
		/// <summary>
		/// Clamped because i can pass the end once the last instruction finishes; with 5 items and
		/// i = 5 it reports 4.
		/// </summary>
		public int StepIndex{
			get {
				if ( i > _pcode.Count - 1)
					return _pcode.Count - 1;
				return i;
			}
		}
		public object Call(string method_name,object[] parameters)
		{
			if ( _Object == null )
				throw new DbfException("Functor not set to CodeExecutor! Method : " + method_name);
			MethodInfo info = null;
			int params_count = 0;
			if ( parameters != null)
				params_count = parameters.Length;
			string test;
			if (CaseSens)
				test = method_name;
			else
				test = method_name.ToLower();
			// Takes the first public method whose name and parameter count both match, so
			// overloads with equal counts are not told apart by type. With CaseSens off both names
			// are lowercased, so "sum" matches Sum.
			MethodInfo[] methods = _ObjectType.GetMethods();
			string test1;
			foreach ( MethodInfo ic in methods)
			{
				if (CaseSens)
					test1 = ic.Name;
				else
					test1 = ic.Name.ToLower();

				if ( test1 == test && ic.GetParameters().Length == params_count)
				{
					info = ic ;	
					break;
				}
			}
			if ( info != null )
				return info.Invoke(_Object,parameters);
			if (CaseSens)
				throw new DbfException("Method " + method_name + " not found in class "+_ObjectType.ToString());
			else
				throw new DbfException("Method " + method_name.ToUpper() + " not found in class "+_ObjectType.ToString());
		}
		/// <summary>
		/// test == for int int, == for double == , SoftEqual for double int;
		/// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
		/// <returns></returns>
		public object SoftEqual(object v1,object v2)
		{
			// Mixed numeric pairs compare after the int is promoted to double, so 2 and 2.0 are
			// equal; any other pairing, such as a string with an int, throws.
			if ( v1 is int && v2 is int )
				return (int)v1 == (int)v2;
			if ( v1 is double && v2 is double )
				return (double)v1 == (double)v2;
			if ( v1 is double && v2 is int )
				return (double)v1 == (int)v2;
			if ( v1 is int && v2 is double )
				return (int)v1 == (double)v2;
			if ( v1 is string && v2 is string )
				return (string)v1 == (string)v2;
			string text = "Error in operator [soft=]\r\n LeftValue='{0}' Type={1}\r\n RightValue='{2}' Type={3}";
			throw new DbfException(string.Format(text,v1,v1.GetType(),v2,v2.GetType()));
		}

		public object Like(object v1,object v2)
		{
			string test1 = v1.ToString ();
			string test2 = v2.ToString ();
			// True when the text of v2 occurs anywhere in the text of v1, e.g. "ABCD" with "BC".
			return test1.LastIndexOf(test2) != -1;
		}
		public bool Step()
		{
			if ( i > _pcode.Count-1)
				return false;
			CodeItem code = null;
			code = _pcode[i];
			// Every case except jumps, calls and Ret advances i by one; a true result means more
			// code may remain.
			switch ( code.op )
			{
				case PseudoCode.PushObject:
				{
					stack.Push(code.value);
					i ++;
					break;
				}
				case PseudoCode.Like:
				{
					// The right operand is on top, so it is popped first; it is searched for
					// inside the left one.
					v2 = stack.Pop();
					v1 = stack.Pop();
					stack.Push(Like(v1,v2));
					i ++;
					break;
				}
				case PseudoCode.SoftEqual:
				{
					v2= stack.Pop();
					v1= stack.Pop();
					stack.Push(SoftEqual(v1,v2));
					i ++;
					break;
				}
				case PseudoCode.Jump:
				{
					i = (int)code.value;
					break;
				}
				case PseudoCode.JumpFalse:
				{
					v1= stack.Pop();
					// The condition must be a bool; any other value goes to the error case.
					if ( !(v1 is bool) )
						goto case PseudoCode.Error;
					if ((bool)v1)
						i ++;
					else
						i = (int)code.value;
					break;
				}
				case PseudoCode.ParamsCount0:
				{
					// The next code item carries the method name, so this opcode uses two items
					// and leaves i just past the name.
					i ++;
					code = _pcode[i];
					string method_name = (string)code.value;
					i ++;
					v1 = Call(method_name,null);
					if ( v1 == null )
						goto case PseudoCode.Error;
					stack.Push(v1);
					break;
				}
				case PseudoCode.ParamsCount:
				{
					int params_count = (int)code.value;
					object[] pars = new object[params_count];
					// Pops in reverse so the arguments keep push order: with 3 parameters, the top
					// of the stack becomes pars[2].
					for ( int j =params_count; j>=1;j-- )
						pars[j-1] = stack.Pop();
					i ++;
					code = _pcode[i];
					string method_name = (string)code.value;
					i ++;
					v1 = Call(method_name,pars);
					// A null result, including the return of a void method, is treated as an
					// error.
					if ( v1 == null )
						goto case PseudoCode.Error;
					stack.Push(v1);
					break;
				}
				case PseudoCode.Assign:
				{
					// The name is on top, so compiled code must push the value before the field
					// name.
					string tst_name = (string)stack.Pop();
					v1 = stack.Pop();
					if (OnSetFieldValue != null)
						OnSetFieldValue(tst_name,v1);
					else 
					{
						_ErrorText = "Не установлен обработчик CodeExecutor.OnSetFieldValue!";
						goto case PseudoCode.Error;
					}	
					i ++;
					break;
				}
				case PseudoCode.GetField:
				{
					string test_name = (string)code.value;
					if (OnGetFieldValue == null )
					{
						_ErrorText = "Не установлен обработчик CodeExecutor.OnGetFieldValue!";
						goto case PseudoCode.Error;
					}
					// The handler receives v1 by reference, and whatever it leaves there is
					// pushed.
					OnGetFieldValue(test_name,ref v1);
					stack.Push(v1);
					i ++;
					break;
				}
				case PseudoCode.Nop:
				case PseudoCode.IIf:
				case PseudoCode.IIfBegin:
				case PseudoCode.IIfEnd:
				{
					i ++;
					break;
				}
				case PseudoCode.Ret:
					// Returns without advancing i, so further Step calls keep returning false.
					return false;
				default:
				{
					_ErrorText = "Оператор " + (code.op) + " не обрабатывается!";
					goto case PseudoCode.Error;
				}
				case PseudoCode.Error:{
					// Throws with the message an earlier case set in _ErrorText, otherwise with a
					// generic message.
					if ( _ErrorText != null )
						throw new DbfException(_ErrorText);
					throw new DbfException("ups.............");
				}
			}
			return true;
		}
		public void Reset ()
		{
			if ( stack != null )
				stack = null;
			stack = new Stack<object>();
			v1 = null;
			v2 = null;
			i = 0;
		}
		public object Execute (CodeItems Items,object Functor)
		{
			_Object = Functor;
			if ( Functor != null )
				_ObjectType = Functor.GetType();
			Reset();
			_pcode = Items;
			do
			{
			} while (Step());
			object ret = null;
			if ( stack.Count == 1)
			{
				ret = stack.Pop();
			}
			// The stack is dropped after a run, so the Stack property returns null until Reset or
			// another Execute.
			stack = null;
			return ret;
		}
		private object v1;
		private object v2;
	}
	internal class DbfAutoIncrement
	{
		/// <summary>
		/// Конструктор для перевірки на Autoincrement
		/// </summary>
		/// <param name="auto"></param>
		/// <param name="next"></param>
		/// <param name="step"></param>
		public DbfAutoIncrement(bool auto,DbfExpr next,DbfExpr step)
		{
			// Stores the auto-increment flag with the Next and Step expressions; the expressions
			// are not evaluated here.
			AutoIncrement = auto;
			Next = next;
			Step = step;
		}
		public bool AutoIncrement;
		public DbfExpr Next;
		public DbfExpr Step;
	}
}
