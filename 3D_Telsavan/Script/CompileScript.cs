/*
 * Compiles a parsed animation-script description into one flat list of 32-bit words for a small
 * two-register (A and B) stack machine. Compile runs BuildInit, BuildFunctions and CheckHex in
 * that order, and they share their work through m_currentScript, m_currentDes, m_needChageAddress,
 * m_currentFunPush, m_jumpLabel and m_errorInfo. Expressions are lowered by GetCommands and
 * GetValue. Statements go through DoExecution, which hands loops and branches to DoForFunction and
 * DoIfFunction; those patch relative jumps once their bodies have been emitted. Any failure sets
 * m_errorInfo and returns false all the way up, and OutAsmFile writes a readable listing of the
 * last script built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace _3D_Telsavan.Script
{
	/// <summary>
	/// Holds per-compile state in instance fields, so a single instance should not run two compiles
	/// at the same time.
	/// </summary>
	public class CompileScript
	{
		#region 结构定义&工具函数##########################################################
		/// <summary>
		/// 在资源区的元素
		/// </summary>
		public class LocalResource
		{
			/// <summary>
			/// Either a boxed int or a string, and AddRes matches later requests against it with
			/// Equals to reuse the entry.
			/// </summary>
			public object value;
			/// <summary>
			/// Set only for strings: the encoded bytes, zero-padded to a whole number of 4-byte
			/// words.
			/// </summary>
			public byte[] buff;
			/// <summary>
			/// Size in 32-bit words. It is 1 for an int and (bytes+4)&gt;&gt;2 for a string, and it
			/// is added up to compute resource addresses.
			/// </summary>
			public int lenth;
		}

		/// <summary>
		/// 命令序列
		/// </summary>
		public class CommandElement
		{
			/// <summary>
			/// The numeric values are the opcodes placed in the high 16 bits of each encoded word.
			/// GetValue computes some opcodes as an offset from minus or add, so those runs must
			/// keep the same order as the matching CalcElement.CalcType members.
			/// </summary>
			public enum ElementType
			{
				LDR_SYSTEM_A,
				LDR_GLOBAL_A,
				LDR_LOCAL_A,
				LDR_GLOBAL_ADD_A,
				LDR_LOCAL_ADD_A,
				LDR_STACK_BEGIN_A,
				LDR_STACK_END_A,
				LDR_SYSTEM_B,
				LDR_GLOBAL_B,
				LDR_LOCAL_B,
				LDR_GLOBAL_ADD_B,
				LDR_LOCAL_ADD_B,
				LDR_STACK_BEGIN_B,
				LDR_STACK_END_B,
				STR_SYSTEM_A,
				STR_STACK_BEGIN_A,
				STR_STACK_END_A,
				SWAP_A_B,
				PUSH,
				POP,
				PUSH_A,
				POP_A,
				GOTO,
				CALL_BEFORE,
				CALL_SYSTEM,
				CALL_GLOBAL,
				CALL_LOCAL,
				RET_FUNCTION,
				RET_EVENT,
				CREATE_REF,
				DESTORY_REF,
				/// <summary>
				/// Pinned to 32, so opcode 31 is skipped. minus, not_calc and not_logic are reached
				/// as minus plus the offset of the CalcType from CalcType.minus.
				/// </summary>
				minus = 32,
				not_calc,
				not_logic,
				adds,
				subs,

				/// <summary>
				/// From add through small_e_then the opcode is add plus (calcType - CalcType.add).
				/// Inserting or reordering a member here would shift every binary operator.
				/// </summary>
				add,
				sub,
				mul,
				div,
				mod,
				shift_l,
				shift_r,
				add_calc,
				or_calc,
				xor,
				equal,
				not_equal,
				and_logic,
				or_logic,
				big_then,
				big_e_then,
				small_then,
				small_e_then,

				/// <summary>
				/// COPY carries a length from GetParamLenth, and COPY_STR carries none. CAT is the
				/// non-int form of add.
				/// </summary>
				COPY,
				COPY_STR,
				CAT,
				JZ,
				JNZ,
				/// <summary>
				/// Markers for break and continue that carry their own command index. DoForFunction
				/// always rewrites them into GOTO, so they never reach the encoded list.
				/// </summary>
				continueFun = 0x1000,
				breakFun = 0x1001,
			}
			public ElementType thisType;
			public int value;
			public CommandElement() { }
			public CommandElement(int va) { value = va; }
			public CommandElement(ElementType eleType) { thisType = eleType; }
			public CommandElement(ElementType eleType, int va) { thisType = eleType; value = va; }
			/// <summary>
			/// Listing text: the mnemonic padded to 18 characters, followed by the decimal value.
			/// </summary>
			public string GetString()
			{
				string res = Enum.GetName(typeof(ElementType),thisType).PadRight(18) + value.ToString();
				return res;
			}
			/// <summary>
			/// The value is cast to short, so a negative jump such as -3 is printed as FFFD instead
			/// of a wider sign-extended form.
			/// </summary>
			public string GetHex()
			{
				return String.Format("{0:X4}{1:X4}",((int)thisType),((short)value));
			}
			/// <summary>
			/// Encodes opcode&lt;&lt;16 | low 16 bits of value. For example, GOTO (22) with value
			/// -3 becomes 0x0016FFFD. Any value outside the 16-bit range loses its high bits here.
			/// </summary>
			public uint GetInt()
			{
				return (((uint)thisType)<<16)+(ushort)value;
			}
		}
		/// <summary>
		/// 单个变量定义
		/// </summary>
		public class SingleValue
		{
			public string name;
			public ParamType pType;
			public SingleValue() { }
		}
		/// <summary>
		/// 单个函数或事件
		/// </summary>
		public class SingleFunction
		{
			public string name;
			public int startIndex;

			public List<SingleValue> m_values = new List<SingleValue>();	  //内定义变量区
			public List<CommandElement> m_commands = new List<CommandElement>();  //命令
			public SingleFunction() { }
		}
		/// <summary>
		/// 每个动画脚本数据
		/// </summary>
		public class SingleCartoon
		{
			/// <summary>
			/// Two words. Entry 0 is set by CheckHex to the absolute start of the code, and entry 1
			/// holds the absolute start of the matching event or 0.
			/// </summary>
			public UInt32[] m_eventTable = new UInt32[2];						//事件表
			public List<LocalResource> m_resources = new List<LocalResource>(); //资源区
			public List<SingleValue> m_values = new List<SingleValue>();		//全局变量定义区
			public List<CommandElement> m_init = new List<CommandElement>();  //初始化命令区
			public List<SingleFunction> m_functions = new List<SingleFunction>();//函数定义区
			public List<SingleFunction> m_events = new List<SingleFunction>();  //事件定义区

			public List<uint> m_cartoonList = new List<uint>();					//变换为数组样式的脚本
		}
		#endregion

		/// <summary>
		/// 把字符串转成byte array
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static byte[] GetStringByte(string str)
		{
			// Uses the GB2312 code page, so byte counts, and with them resource sizes, depend on
			// that encoding rather than on string length.
			return Encoding.GetEncoding("gb2312").GetBytes(str);
		}

		/// <summary>
		///吧字符串变换成int要的格式，并放到资源区。
		/// </summary>
		/// <param name="str"></param>
		/// <param name="list"></param>
		public static void GetStringInt(string str, ref List<uint> list)
		{
			// Packs the encoded bytes little-endian into exactly four zero-filled words (16
			// bytes). For example, "AB" gives 0x00004241, 0, 0, 0.
			byte[] retBuf = GetStringByte(str);
			UInt32[] resInt = new UInt32[4];

			for (int i = 0; i < resInt.Length; i++)
			{
				resInt[i] = 0;
			}
			for (int i = 0; i < retBuf.Length; i++)
			{
				// Byte i lands in word i/4 at bit offset (i%4)*8, so the fixed four-word buffer
				// holds at most 16 bytes.
				resInt[i / 4] |= (uint)retBuf[i] << ((i % 4) * 8);
			}
			for (int i = 0; i < resInt.Length; i++)
			{
				list.Add(resInt[i]);
			}
		}

		/// <summary>
		/// 把byte数组转成int数组
		/// </summary>
		/// <param name="soubuff"></param>
		/// <param name="dst"></param>
		public static void ByteToInt(byte[] soubuff, ref List<uint> dst)
		{
			// Reads little-endian words. Only whole words are converted, so up to three trailing
			// bytes are ignored; AddRes pads string buffers so that none are lost.
			int wordCount = soubuff.Length / 4;
			for (int i = 0; i < wordCount; i++)
			{
				UInt32 swapbuff = ((UInt32)soubuff[i * 4 + 3] << 24) |
								 (UInt32)(soubuff[i * 4 + 2] << 16) |
								 (UInt32)(soubuff[i * 4 + 1] << 8) |
								 soubuff[i * 4]; ;
				dst.Add(swapbuff);
			}
		}

		/// <summary>
		/// 把int数组换成byte数组
		/// </summary>
		/// <param name="dat"></param>
		/// <returns></returns>
		public static byte[] IntToByte(List<UInt32> dat)
		{
			// The exact inverse of ByteToInt for whole words. An empty list gives null rather than
			// an empty array.
			int listlen = dat.Count;
			if (listlen > 0)
			{
				byte[] datbuf = new byte[listlen * 4];
				for (int i = 0; i < listlen; i++)
				{
					datbuf[i * 4 + 0] = (byte)(dat[i] & 0xff);
					datbuf[i * 4 + 1] = (byte)((dat[i] >> 8) & 0xff);
					datbuf[i * 4 + 2] = (byte)((dat[i] >> 16) & 0xff);
					datbuf[i * 4 + 3] = (byte)((dat[i] >> 24) & 0xff);
				}
				return datbuf;
			}
			return null;
		}

		/// <summary>
		/// 取参数长度
		/// </summary>
		/// <param name="pType"></param>
		/// <returns></returns>
		public static int GetParamLenth(ParamType pType)
		{
			// Tint needs no reference and returns 0, which callers read as "one plain stack slot".
			// Tstring returns 16, which is used as the CREATE_REF, DESTORY_REF and COPY size. Any
			// other type also returns 0.
			switch (pType)
			{
			case ParamType.Tint:
				return 0;
			case ParamType.Tstring:
				return 16;
			}
			return 0;
		}

		#region 命令生成##########################################################
		/// <summary>
		/// 置当前函数的压栈数，并且函数压栈和弹栈合并
		/// </summary>
		/// <param name="value">push的参数个数</param>
		private int m_currentFunPush = 0;
		private CommandElement m_jumpLabel = null;	//跳转目标前的最后一条命令，不能与之合并
		/// <summary>
		/// Adds a stack adjustment (positive means push, negative means pop) by folding it into a
		/// directly preceding PUSH or POP when possible. m_currentFunPush counts the words pushed
		/// part-way through an expression, and GetValue uses it to correct stack-end offsets.
		/// </summary>
		private void CombinePushOrPop(ref List<CommandElement> commands, int value)
		{
			bool isCombine = false;
			// The command recorded in m_jumpLabel sits just before a jump target. Folding into it,
			// or removing it, would move code to the other side of that target.
			if( commands.Count > 0 && commands[commands.Count-1] != m_jumpLabel)
			{
				CommandElement cmdEle = commands[commands.Count-1];
				int oldVal = cmdEle.value;
				// PUSH 2 followed by -3 nets to -1 and becomes POP 1. PUSH 2 followed by -2 nets
				// to 0, and the command is removed.
				if (cmdEle.thisType == CommandElement.ElementType.PUSH)
				{
					value += oldVal;
					if (value < 0)
					{
						cmdEle.thisType = CommandElement.ElementType.POP;
						cmdEle.value = -value;
					}
					else if (value == 0)
					{
						commands.Remove(cmdEle);
					}
					else 
					{
						cmdEle.value = value;
					}
					isCombine = true;
				}
				else if (cmdEle.thisType == CommandElement.ElementType.POP)
				{
					// A preceding POP n followed by a push of v nets to n-v. For example, POP 2
					// then push 3 gives -1, which turns the command into PUSH 1.
					value = oldVal- value;
					if (value < 0)
					{
						cmdEle.thisType = CommandElement.ElementType.PUSH;
						cmdEle.value = -value;
					}
					else if (value == 0)
					{
						commands.Remove(cmdEle);
					}
					else 
					{
						cmdEle.value = value;
					}
					isCombine = true;
				}

			}
			// A zero adjustment that could not be folded emits nothing.
			if (isCombine == false)
			{
				if (value > 0)
				{
					commands.Add(new CommandElement(CommandElement.ElementType.PUSH, value));
				}
				else if (value < 0)
				{
					commands.Add(new CommandElement(CommandElement.ElementType.POP, -value));
				}
			}
		}
		/// <summary>
		/// 由函数类生成命令
		/// </summary>
		/// <param name="callF"></param>
		/// <param name="commands"></param>
		/// <param name="isBefore"></param>
		/// <param name="funDef"></param>
		/// <param name="infor"></param>
		/// <returns></returns>
		private bool CallUserFunction( CallFunction callF,
			ref List<CommandElement> commands,
			bool isBefore = true,
			ExecutionFunction funDef = null,
			List<CalcElement> infor = null)
		{
			{
				// Reserves one stack slot per argument, evaluates each argument into A and stores
				// it at stack-end offset -(i+1). It then emits the call and releases the slots.
				bool isFind = false;
				int inPush = callF.m_inputParam.Count;
				if (inPush > 0)
				{
					CombinePushOrPop(ref commands, inPush);
					// The count is raised before the arguments are evaluated, so any function
					// parameter or local they read is addressed past the slots just reserved.
					m_currentFunPush += inPush;
					for (int i = 0; i < inPush; i++)
					{
						if (GetCommands(callF.m_inputParam[i], ref commands, funDef) == false)
						{
							return false;
						}
						// Argument 0 goes to -1, argument 1 to -2, and so on. GetValue's parameter
						// offsets in the callee assume this layout.
						CommandElement cmdEle = new CommandElement();
						cmdEle.thisType = CommandElement.ElementType.STR_STACK_END_A;
						cmdEle.value = (short)(-(i + 1));
						commands.Add(cmdEle);
					}
				}
				// The isBefore path, used by BuildInit for the script's before list, looks names
				// up only in BeforeFunctions and encodes the list index.
				if (isBefore)
				{
					for (int i = 0; i < ScriptCheckCode.BeforeFunctions.Count; i++)
					{
						if (callF.m_name == ScriptCheckCode.BeforeFunctions[i].name)
						{
							CommandElement cmdEle = new CommandElement();
							cmdEle.thisType = CommandElement.ElementType.CALL_BEFORE;
							cmdEle.value = (short)(i);
							commands.Add(cmdEle);
							isFind = true;
							break;
						}
					}
				}
				else
				{
					// System calls encode their index in SystemFunctions. A regionType other than
					// system or local is never found and ends in Error_6.
					if (callF.regionType == ParamRegion.system)
					{
						for (int i = 0; i < ScriptCheckCode.SystemFunctions.Count; i++)
						{
							if (callF.m_name == ScriptCheckCode.SystemFunctions[i].name)
							{
								CommandElement cmdEle = new CommandElement();
								cmdEle.thisType = CommandElement.ElementType.CALL_SYSTEM;
								cmdEle.value = (short)(i);
								commands.Add(cmdEle);
								isFind = true;
								break;
							}
						}
					}
					else if (callF.regionType == ParamRegion.local)
					{
						// Only functions already in m_functions can be found, which means those
						// listed earlier in the description. A function being compiled is added
						// only after GetOneFunction finishes.
						for (int i = 0; i < m_currentScript.m_functions.Count; i++)
						{
							if (callF.m_name == m_currentScript.m_functions[i].name)
							{
								CommandElement cmdEle = new CommandElement();
								cmdEle.thisType = CommandElement.ElementType.CALL_LOCAL;
								cmdEle.value = (short)(m_currentScript.m_functions[i].startIndex);
								commands.Add(cmdEle);
								// The start index is still relative to the first init command.
								// CheckHex later adds the code start to every command queued here.
								m_needChageAddress.Add(cmdEle);
								isFind = true;
								break;
							}
						}
					}
				}
				// The callee's result is expected in A. Popping the argument slots afterwards
				// keeps m_currentFunPush balanced for the caller.
				if (isFind)
				{
					if (inPush > 0)
					{
						CombinePushOrPop(ref commands, -inPush);
						m_currentFunPush -= inPush;
					}
					return true;
				}
				m_errorInfo = "Error_6|"+callF.m_name;
				return false;
			}
		}
		
		/// <summary>
		/// 资源到命令
		/// </summary>
		/// <param name="value"></param>
		/// <param name="commands"></param>
		/// <param name="isUseA"></param>
		/// <returns></returns>
		private bool AddRes(object value, ref List<CommandElement> commands, bool isUseA)
		{
			// Emits a load of a constant from the resource area, adding the constant on first use.
			// Int constants are loaded by value and all others by address.
			List<LocalResource> res = m_currentScript.m_resources;
			CommandElement cmdEle = new CommandElement();
			// Resource addresses are absolute word positions: the event table comes first, so the
			// first resource is at 2.
			int nowPos = m_currentScript.m_eventTable.Length;
			if (value.GetType() == typeof(int))
			{
				if (isUseA)
				{
					cmdEle.thisType = CommandElement.ElementType.LDR_LOCAL_A;
				}
				else
				{
					cmdEle.thisType = CommandElement.ElementType.LDR_LOCAL_B;
				}
			}
			else
			{
				if (isUseA)
				{
					cmdEle.thisType = CommandElement.ElementType.LDR_LOCAL_ADD_A;
				}
				else
				{
					cmdEle.thisType = CommandElement.ElementType.LDR_LOCAL_ADD_B;
				}
			}
			for (int i = 0; i < res.Count; i++)
			{
				// Reuses an existing entry with an equal value. Equals compares by type, so int 5
				// and string "5" stay separate.
				if (res[i].value.Equals(value))
				{
					cmdEle.value = (short)(nowPos);
					commands.Add(cmdEle);
					return true;
				}
				nowPos += res[i].lenth;
			}
			LocalResource ele = new LocalResource();
			ele.value = value;
			if (value.GetType() == typeof(int))
			{
				ele.lenth = 1;
			}
			else if (value.GetType() == typeof(string))
			{
				ele.buff = GetStringByte((String)value);
				// Adding 4 before dividing guarantees at least one zero terminator byte. A 5-byte
				// string takes 2 words, and a 4-byte string also takes 2 words with 4 zero bytes.
				ele.lenth = (ele.buff.Length + 4) >> 2;
				byte[] buff = new byte[ele.lenth << 2];
				Array.Clear(buff, 0, buff.Length);
				Array.Copy(ele.buff, buff, ele.buff.Length);
				ele.buff = buff;
			}
			res.Add(ele);
			cmdEle.value = (short)(nowPos);
			commands.Add(cmdEle);
			return true;
		}
		/// <summary>
		/// 取表达式计算的数据类型
		/// </summary>
		/// <param name="paramType"></param>
		/// <param name="obj"></param>
		/// <param name="commands"></param>
		/// <param name="funDef"></param>
		/// <param name="isUseA"></param>
		/// <param name="isLoad"></param>
		/// <param name="infor"></param>
		/// <returns></returns>
		private bool GetValue(CalcElement.thisParamType paramType,
			object obj,
			ref List<CommandElement> commands,
			ExecutionFunction funDef,
			bool isUseA,
			bool isLoad = true,
			List<CommandElement> infor = null)
		{
			// Emits code that loads a value into A (isUseA) or B. When isLoad is false it stores A
			// into a variable. Results come back through commands, and failures set m_errorInfo.
			if (paramType == CalcElement.thisParamType.varType)
			{
				CallVariable call = (CallVariable)obj;
				ParamRegion region = call.regionType;
				// Variables of the local region are the script variables created by BuildInit.
				// They were pushed in order, so variable i is addressed as slot i from the stack
				// start.
				if (region == ParamRegion.local)
				{
					int count = m_currentScript.m_values.Count;
					for (int i = 0; i < count; i++)
					{
						if (m_currentScript.m_values[i].name == call.m_name)
						{
							CommandElement cmdEle = new CommandElement();
							if (isLoad)
							{
								if (isUseA)
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_STACK_BEGIN_A;
								}
								else
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_STACK_BEGIN_B;
								}
							}
							else
							{
								cmdEle.thisType = CommandElement.ElementType.STR_STACK_BEGIN_A;
							}
							// Store always reads register A, whatever isUseA says.
							cmdEle.value = (short)(i);
							commands.Add(cmdEle);
							return true;
						}
					}
					m_errorInfo = "Error_3|"+call.m_name;
					return false;
				}
				else if (region == ParamRegion.inFun)
				{
					// The inFun region covers the current function's parameters and locals,
					// addressed as negative offsets from the stack end.
					int inputCount = funDef.m_inputParam.Count;
					int varCount = funDef.m_varDef.Count;
					for (int i = 0; i < inputCount; i++)
					{
						if (funDef.m_inputParam[i].name == call.m_name)
						{
							CommandElement cmdEle = new CommandElement();
							if (isLoad)
							{
								if (isUseA)
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_STACK_END_A;
								}
								else
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_STACK_END_B;
								}
							}
							else
							{
								cmdEle.thisType = CommandElement.ElementType.STR_STACK_END_A;
							}
							// With 2 locals and nothing extra pushed, parameter 0 is at -4 and
							// parameter 1 at -5. One slot lies between the locals (-1..-2) and the
							// arguments that CallUserFunction stored.
							cmdEle.value = (short)(-i - varCount - 2 - m_currentFunPush);
							commands.Add(cmdEle);
							return true;
						}
					}
					for (int i = 0; i < varCount; i++)
					{
						if (funDef.m_varDef[i].name == call.m_name)
						{
							CommandElement cmdEle = new CommandElement();
							if (isLoad)
							{
								if (isUseA)
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_STACK_END_A;
								}
								else
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_STACK_END_B;
								}
							}
							else
							{
								cmdEle.thisType = CommandElement.ElementType.STR_STACK_END_A;
							}
							// GetOneFunction pushes locals last-declared first, so local 0 is
							// nearest the stack end at -1. Every extra word pushed mid-expression
							// moves each variable one further away.
							cmdEle.value = (short)(-(i+m_currentFunPush + 1));
							commands.Add(cmdEle);
							return true;
						}
					}
				}
				else
				{
					// Any other region is looked up in the system variable table by index.
					int cnt = ScriptCheckCode.SystemVariables.Count;
					for (int i = 0; i < cnt; i++)
					{
						if (ScriptCheckCode.SystemVariables[i].name == call.m_name)
						{
							CommandElement cmdEle = new CommandElement();
							if (isLoad)
							{
								if (isUseA)
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_SYSTEM_A;
								}
								else
								{
									cmdEle.thisType = CommandElement.ElementType.LDR_SYSTEM_B;
								}
							}
							else
							{
								cmdEle.thisType = CommandElement.ElementType.STR_SYSTEM_A;
							}
							cmdEle.value = (short)(i);
							commands.Add(cmdEle);
							return true;
						}
					}
					m_errorInfo = "Error_5|" + call.m_name;
					return false ;
				}
			}
			else if (paramType == CalcElement.thisParamType.valueType)
			{
				// Literals always go through the resource area and are never encoded inline.
				return AddRes(obj, ref commands, isUseA);
			}
			else if (paramType == CalcElement.thisParamType.call)
			{
				//不能有层函数。自动退出
				CallFunction callF = (CallFunction)obj;
				if (CallUserFunction(callF, ref commands, false, funDef) == false)
				{
					return false;
				}
				else
				{
					// The call leaves its result in A, so a value wanted in B needs a swap.
					if (isUseA == false)
					{
						commands.Add(new CommandElement(CommandElement.ElementType.SWAP_A_B));
					}
				}
			}
			else//表达式
			{
				CalcElement calc = (CalcElement)obj;
				switch (calc.calcType)
				{
				case CalcElement.CalcType.minus:
				case CalcElement.CalcType.notCalc:
				case CalcElement.CalcType.notLogic:
					//不应该有set类型
					if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
					{
						return false;
					}
					CommandElement cmdEle = new CommandElement();
					// The opcode is derived by offset. For example, notLogic (two after
					// CalcType.minus) maps to not_logic (two after minus).
					cmdEle.thisType = (CommandElement.ElementType)((int)CommandElement.ElementType.minus + (((int)calc.calcType) - (int)CalcElement.CalcType.minus));
					// The value 0 places the result in A, and 1 places it in B.
					cmdEle.value = (isUseA ? 0 : 1);
					commands.Add(cmdEle);
					break;
				// Pre-increment: load the variable into A, step A, and write A back. A then holds
				// the new value, which is swapped into B if the caller wants B.
				case CalcElement.CalcType.addsBrefore:
				case CalcElement.CalcType.subsBrefore:
					//不应该有set类型
					if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
					{
						return false;
					}
					if (calc.calcType == CalcElement.CalcType.addsBrefore)
					{
						commands.Add(new CommandElement(CommandElement.ElementType.adds));
					}
					else
					{
						commands.Add(new CommandElement(CommandElement.ElementType.subs));
					}
					// The operand must be a variable here, because isLoad=false only emits
					// variable stores.
					if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true, false) == false)
					{
						return false;
					}
					if (isUseA == false)
					{
						commands.Add(new CommandElement(CommandElement.ElementType.SWAP_A_B, 0));
					}
					break;
				// Post-increment: A and B both get the current value, A is stepped and stored
				// back, and B keeps the old value. When the result is wanted in A, the swap moves
				// the old value there.
				case CalcElement.CalcType.addsAfter:
				case CalcElement.CalcType.subsAfter:
					//不应该有set类型
					if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
					{
						return false;
					}
					if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, false) == false)
					{
						return false;
					}
					if (calc.calcType == CalcElement.CalcType.addsAfter)
					{
						commands.Add(new CommandElement(CommandElement.ElementType.adds));
					}
					else
					{
						commands.Add(new CommandElement(CommandElement.ElementType.subs));
					}
					if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true, false) == false)
					{
						return false;
					}
					if (isUseA)
					{
						commands.Add(new CommandElement(CommandElement.ElementType.SWAP_A_B, 0));
					}
					break;
				// Ints compile to add. Any other return type compiles to CAT, using the same
				// operand layout.
				case CalcElement.CalcType.add:
					if (calc.retType == ParamType.Tint)
					{
						//input data to A
						{
							if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
							{
								return false;
							}
						}
						//input data to B
						if (calc.paramType2 == CalcElement.thisParamType.valueType ||
					calc.paramType2 == CalcElement.thisParamType.varType)
						{
							if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
							{
								return false;
							}
						}
						else
						{
							// A compound right operand may overwrite A, so A is saved on the stack
							// while it runs. m_currentFunPush tracks that word so the operand's
							// variable offsets stay right.
							commands.Add(new CommandElement(CommandElement.ElementType.PUSH_A));
							m_currentFunPush++;
							if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
							{
								return false;
							}
							commands.Add(new CommandElement(CommandElement.ElementType.POP_A));
							m_currentFunPush--;
						}
						//(A) result = A[isUesA]+B[!isUesA]
						commands.Add(new CommandElement(CommandElement.ElementType.add, (isUseA ? 0 : 1)));
					}
					else
					{
						//input data to A
						{
							if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
							{
								return false;
							}
						}
						//input data to B
						if (calc.paramType2 == CalcElement.thisParamType.valueType ||
					calc.paramType2 == CalcElement.thisParamType.varType)
						{
							if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
							{
								return false;
							}
						}
						else
						{
							commands.Add(new CommandElement(CommandElement.ElementType.PUSH_A));
							m_currentFunPush++;
							if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
							{
								return false;
							}
							commands.Add(new CommandElement(CommandElement.ElementType.POP_A));
							m_currentFunPush--;
						}
						//(A) result = A[isUesA]+B[!isUesA]
						commands.Add(new CommandElement(CommandElement.ElementType.CAT, (isUseA ? 0 : 1)));
					}
					break;
				case CalcElement.CalcType.sub:
				case CalcElement.CalcType.mul:
				case CalcElement.CalcType.div:
				case CalcElement.CalcType.mod:
				case CalcElement.CalcType.shiftL:
				case CalcElement.CalcType.shiftR:
				case CalcElement.CalcType.addCalc:
				case CalcElement.CalcType.orCalc:
				case CalcElement.CalcType.xor:
				case CalcElement.CalcType.equal:
				case CalcElement.CalcType.notEqual:
				case CalcElement.CalcType.andLogic:
				case CalcElement.CalcType.orLogic:
				case CalcElement.CalcType.bigThen:
				case CalcElement.CalcType.bigEThen:
				case CalcElement.CalcType.smallThen:
				case CalcElement.CalcType.smallEThen:
					//input data to A
					{
						if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
						{
							return false;
						}
					}

					//input data to B
					if (calc.paramType2 == CalcElement.thisParamType.valueType ||
						calc.paramType2 == CalcElement.thisParamType.varType )
					{
						if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
						{
							return false;
						}
					}
					else
					{
						// Only plain values and variables load straight into B. Calls and
						// sub-expressions are evaluated with the left operand saved on the stack,
						// as for add.
						commands.Add(new CommandElement(CommandElement.ElementType.PUSH_A));
						m_currentFunPush++;
						if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
						{
							return false;
						}
						commands.Add(new CommandElement(CommandElement.ElementType.POP_A));
						m_currentFunPush--;
					}
					{
						//(A) result = A[isUesA](calc.calcType)B[!isUesA]
						CommandElement cmd = new CommandElement();
						// For example, calc.calcType mul is two after CalcType.add, which yields
						// the ElementType mul two after add.
						cmd.thisType = (CommandElement.ElementType)((int)CommandElement.ElementType.add + (((int)calc.calcType) - (int)CalcElement.CalcType.add));
						cmd.value = (isUseA ? 0 : 1);
						commands.Add(cmd);
					}
					break;
				// Int assignment evaluates the right side into A and stores A into the left
				// variable. The assigned value stays in A.
				case CalcElement.CalcType.assign:
					if (calc.retType == ParamType.Tint)
					{
						//input data to A
						{
							if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, true) == false)
							{
								return false;
							}
						}
						//(A,B) result = A[isUesA](calc.calcType)B[!isUesA]
						if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true, false) == false)
						{
							return false;
						}
						break;
					}
					else
					{
						//input data to B
						{
							// The right side is evaluated into B first, because computing it may
							// use A. The left side is only a variable load into A.
							if (GetValue(calc.paramType2, calc.obj2, ref commands, funDef, false) == false)
							{
								return false;
							}
						}
						//input data to A
						{
							if (GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true) == false)
							{
								return false;
							}
						}
						//(A[isUesA],B) result = A[region](A[!region],B[!isUesA])
						if (calc.retType == ParamType.Tstring)
						{
							// Strings use COPY_STR. Other reference types use COPY with their
							// GetParamLenth size.
							commands.Add(new CommandElement(CommandElement.ElementType.COPY_STR));
						}
						else
						{
							commands.Add(new CommandElement(CommandElement.ElementType.COPY,GetParamLenth(calc.retType)));
						}
						break;
					}
				default:
					break;
				}
			}
			return true;
		}
		/// <summary>
		/// 从计算表达式生成命令
		/// </summary>
		/// <param name="calc"></param>
		/// <param name="commands"></param>
		/// <param name="funDef"></param>
		/// <param name="infor"></param>
		/// <returns></returns>
		private bool GetCommands(CalcElement calc,
			ref List<CommandElement> commands,
			ExecutionFunction funDef = null,
			List<CommandElement> infor = null)
		{
			// The zero value of CalcType marks a bare operand, which is loaded straight into A.
			if (calc.calcType == default(CalcElement.CalcType))
			{
				return GetValue(calc.paramType1, calc.obj1, ref commands, funDef, true, true, infor);
			}
			else
			{
				// Operator expressions are compiled only when m_isChange is set. Otherwise
				// compilation fails with error_1!.
				if (calc.m_isChange)
				{
					return GetValue(CalcElement.thisParamType.calcType, calc, ref commands, funDef, true, true, infor);
				}
				m_errorInfo = "error_1!";
				return false;
			}
		}
		/// <summary>
		/// 构建for语句
		/// </summary>
		/// <param name="exe"></param>
		/// <param name="forSet"></param>
		/// <param name="singleF"></param>
		/// <param name="isEvent"></param>
		/// <returns></returns>
		private bool DoForFunction(ref ExecutionFunction exe, ForSet forSet, ref SingleFunction singleF, bool isEvent)
		{
			// Collects the break and continue markers from this loop body. Nested loops get their
			// own list, so each marker binds to the innermost loop.
			List<CommandElement> loopInfor = new List<CommandElement>();
			foreach (CalcElement cE in forSet.m_init)
			{
				if (DoExecution(ref exe, cE, ref singleF, isEvent, loopInfor) == false)
				{
					return false;
				}
			}
			int loopStart = singleF.m_commands.Count;
			// Blocks stack-adjustment folding across the loop head. Otherwise a PUSH at the start
			// of the condition could fold into init code that runs only once.
			m_jumpLabel = singleF.m_commands.LastOrDefault();
			if (GetCommands(forSet.m_logical, ref singleF.m_commands, exe, loopInfor) == false)
			{
				return false;
			}
			// The JZ temporarily holds its own index. Jumps are relative to the command after
			// them: target = index + 1 + value.
			CommandElement gotoIfOut = new CommandElement(CommandElement.ElementType.JZ, singleF.m_commands.Count);
			singleF.m_commands.Add(gotoIfOut);
			foreach (SingleExecution se in forSet.m_do)
			{
				if (DoExecution(ref exe, se, ref singleF, isEvent, loopInfor) == false)
				{
					return false;
				}
			}
			// Marks the start of the after-statements as a jump target for continue.
			m_jumpLabel = singleF.m_commands.LastOrDefault();
			if (loopInfor.Count > 0)
			{
				for (int i = loopInfor.Count - 1; i >= 0; i--)
				{
					CommandElement cmdEle = loopInfor[i];
					if (cmdEle.thisType == CommandElement.ElementType.continueFun)
					{
						cmdEle.thisType = CommandElement.ElementType.GOTO;
						// Continue marker at index k: the value becomes count-k-1, so it lands on
						// count, the first after-statement.
						cmdEle.value = (short)(singleF.m_commands.Count - cmdEle.value - 1);
					}

				}
			}
			foreach (CalcElement cE in forSet.m_after)
			{
				if (DoExecution(ref exe, cE, ref singleF, isEvent, loopInfor) == false)
				{
					return false;
				}
			}
			// The JZ at index j gets count-j, which lands one past the back jump, that is, just
			// after the loop.
			gotoIfOut.value = (short)(singleF.m_commands.Count - gotoIfOut.value);

			// Relative to the next command. For example, a back jump at 20 with loopStart 12 gets
			// 12-20-1 = -9.
			CommandElement gotoRet = new CommandElement(CommandElement.ElementType.GOTO, loopStart - singleF.m_commands.Count - 1);
			if( gotoRet.value != 0)
			{
				singleF.m_commands.Add(gotoRet);
			}
			if (loopInfor.Count > 0)
			{
				for (int i = loopInfor.Count - 1; i >= 0; i--)
				{
					CommandElement cmdEle = loopInfor[i];
					if (cmdEle.thisType == CommandElement.ElementType.breakFun)
					{
						cmdEle.thisType = CommandElement.ElementType.GOTO;
						// Break markers are patched after the back jump is appended, so they exit
						// the loop past it.
						cmdEle.value = (short)(singleF.m_commands.Count - cmdEle.value - 1);
					}

				}
			}
			return true;
		}
		/// <summary>
		/// 构建if语句
		/// </summary>
		/// <param name="exe"></param>
		/// <param name="ifSet"></param>
		/// <param name="singleF"></param>
		/// <param name="isEvent"></param>
		/// <param name="infor"> 记录Swirch要跳出或continue的位置利用超界来handle</param>
		/// <returns></returns>
		private bool DoIfFunction(ref ExecutionFunction exe, IfSet ifSet, ref SingleFunction singleF, bool isEvent, List<CommandElement> infor = null)
		{
			CommandElement cmdEle;

			// Collects one GOTO per conditioned branch. All of them are pointed at the end of the
			// if chain once every branch is emitted.
			List<CommandElement> gotoEndList = new List<CommandElement>();
			foreach (IfSet.LogicClass lc in ifSet.m_logical)
			{
				cmdEle = null;
				// A branch with a null condition is the else branch. It has no JZ and no trailing
				// GOTO.
				if (lc.m_logical != null)
				{
					//非Else情况
					if (GetCommands(lc.m_logical, ref singleF.m_commands, exe, infor) == false)
					{
						return false;
					}
					cmdEle = new CommandElement(CommandElement.ElementType.JZ, singleF.m_commands.Count);
					singleF.m_commands.Add(cmdEle);
				}
				foreach (SingleExecution se in lc.m_do)
				{
					if (DoExecution(ref exe, se, ref singleF, isEvent, infor) == false)
					{
						return false;
					}
				}
				if (cmdEle != null)
				{
					// The JZ at j gets count-j, which skips the body and the GOTO appended next,
					// so a false condition falls to the next branch.
					cmdEle.value = (short)(singleF.m_commands.Count - cmdEle.value);
				}
				if (lc.m_logical != null)
				{
					cmdEle = new CommandElement(CommandElement.ElementType.GOTO, singleF.m_commands.Count);
					singleF.m_commands.Add(cmdEle);
					gotoEndList.Add(cmdEle);
				}
			}
			// For example, a GOTO at 14 with the chain ending at 20 gets 5. The GOTO of the last
			// conditioned branch gets 0.
			foreach (CommandElement gotoEndF in gotoEndList)
			{
				gotoEndF.value = (short)(singleF.m_commands.Count - gotoEndF.value - 1);
			}
			// The end of the chain is a jump target, so later stack adjustments must not fold into
			// the command before it.
			m_jumpLabel = singleF.m_commands.LastOrDefault();
			return true;
		}
		/// <summary>
		/// 从执行单元到命令
		/// </summary>
		/// <param name="exe"></param>
		/// <param name="singleExe"></param>
		/// <param name="singleF"></param>
		/// <param name="isEvent"></param>
		/// <param name="infor"> 记录Swirch要跳出或continue的位置利用超界来handle</param>
		/// <returns></returns>
		private bool DoExecution(ref ExecutionFunction exe,
			SingleExecution singleExe,
			ref SingleFunction singleF,
			bool isEvent,
			List<CommandElement> infor = null)
		{
			CommandElement cmdEle;
			// Compiles one statement into singleF.m_commands. A plain expression leaves its result
			// in A, and that result is dropped.
			if (singleExe.thisType == EnumSingleExe.calc)
			{
				CalcElement calc = (CalcElement)singleExe;

				if (GetCommands(calc, ref singleF.m_commands, exe, infor) == false)
				{
					return false;
				}
			}
			else if (singleExe.thisType == EnumSingleExe.breakFun)
			{
				// Break and continue emit a marker only inside a loop, meaning infor is non-null.
				// At function level they produce no command.
				if ( infor != null)
				{
					cmdEle = new CommandElement(CommandElement.ElementType.breakFun, singleF.m_commands.Count);
					singleF.m_commands.Add(cmdEle);
					infor.Add(cmdEle);
				}
			}
			else if (singleExe.thisType == EnumSingleExe.continueFun)
			{
				if (infor != null)
				{
					cmdEle = new CommandElement(CommandElement.ElementType.continueFun, singleF.m_commands.Count);
					singleF.m_commands.Add(cmdEle);
					infor.Add(cmdEle);
				}
			}
			else if (singleExe.thisType == EnumSingleExe.returnFun)
			{
				// A function with a return type evaluates the return expression into A before the
				// stack is unwound.
				if (exe.m_retType != ParamType.Tnull)
				{
					RetrunFun retF = (RetrunFun)singleExe;
					if (GetCommands(retF.m_calc, ref singleF.m_commands, exe, infor) == false)
					{
						return false;
					}
				}
				// Before returning, releases every local slot and the combined reference size of
				// the string locals. This is the same epilogue GetOneFunction emits when no
				// trailing return exists.
				int inPush = exe.m_varDef.Count;
				int	destoryRef = 0;
				for (int i = inPush-1; i >= 0; i--)
				{
					destoryRef += GetParamLenth(singleF.m_values[i].pType);
				}
				if (inPush > 0)
				{
					CombinePushOrPop(ref singleF.m_commands, -inPush);
					if (destoryRef > 0)
					{
						singleF.m_commands.Add(new CommandElement(CommandElement.ElementType.DESTORY_REF, destoryRef));
					}
				}
				if (isEvent)
				{
					singleF.m_commands.Add(new CommandElement(CommandElement.ElementType.RET_EVENT));
				}
				else
				{
					singleF.m_commands.Add(new CommandElement(CommandElement.ElementType.RET_FUNCTION));
				}
			}
			else if (singleExe.thisType == EnumSingleExe.forFun)
			{
				ForSet forSet = (ForSet)singleExe;
				return DoForFunction(ref exe, forSet, ref singleF, isEvent);
			}
			else if (singleExe.thisType == EnumSingleExe.ifFun)
			{
				IfSet ifSet = (IfSet)singleExe;
				return DoIfFunction(ref exe, ifSet, ref singleF, isEvent, infor);
			}
			return true;
		}
		/// <summary>
		/// 获得一个完整的诉舒
		/// </summary>
		/// <param name="exe"></param>
		/// <param name="singleF"></param>
		/// <param name="isEvent"></param>
		/// <returns></returns>
		private bool GetOneFunction(ExecutionFunction exe, out SingleFunction singleF, bool isEvent)
		{
			// Prologue: allocates the locals. Body: compiles each statement. Epilogue: unwinds the
			// stack and returns. The resulting start index is set later by GetFunctions.
			singleF = new SingleFunction();
			singleF.name = exe.name;
			CommandElement cmdEle;
			int varDef = exe.m_varDef.Count;
			int destoryRef = 0;
			// Locals are declared in reverse so that local 0 is pushed last and sits at -1,
			// matching GetValue's offsets. Int locals fold into one PUSH; strings get CREATE_REF
			// 16.
			for (int i= varDef-1;i>=0;i--)
			{
				SingleValue single = new SingleValue();
				single.name = exe.m_varDef[i].name;
				single.pType = exe.m_varDef[i].type;
				singleF.m_values.Add(single);
				cmdEle = new CommandElement();
				cmdEle.value = (short)GetParamLenth(single.pType);
				if (cmdEle.value == 0)
				{
					CombinePushOrPop(ref singleF.m_commands, 1);
				}
				else
				{
					cmdEle.thisType = CommandElement.ElementType.CREATE_REF;
					singleF.m_commands.Add(cmdEle);
				}
				destoryRef += cmdEle.value;
			}
			foreach (SingleExecution se in exe.m_exes)
			{
				if (DoExecution(ref exe, se, ref singleF, isEvent) == false)
				{
					return false;
				}
			}
			bool needReturn = true;
			// When the last statement is a return, DoExecution has already emitted the unwind and
			// the return command, so nothing is added.
			if (exe.m_exes.Count > 0 || varDef > 0)
			{
				if (exe.m_exes.Count == 0 || exe.m_exes[exe.m_exes.Count - 1].thisType != EnumSingleExe.returnFun)
				{
					if (varDef > 0)
					{
						CombinePushOrPop(ref singleF.m_commands, -varDef);
						if (destoryRef > 0)
						{
							singleF.m_commands.Add(new CommandElement(CommandElement.ElementType.DESTORY_REF, destoryRef));
						}
					}
				}
				else
				{
					needReturn = false;
				}
			}

			// An empty function with no locals still gets its return command here.
			if (needReturn == true)
			{
				if (isEvent)
				{
					singleF.m_commands.Add(new CommandElement(CommandElement.ElementType.RET_EVENT));
				}
				else
				{
					if (exe.m_retType == ParamType.Tnull)
					{
						singleF.m_commands.Add(new CommandElement(CommandElement.ElementType.RET_FUNCTION));
					}
				}
			}
			return true;
		}
		/// <summary>
		/// 获得所有诉舒或时间
		/// </summary>
		/// <param name="exes"></param>
		/// <param name="isEvent"></param>
		/// <returns></returns>
		private bool GetFunctions(List<ExecutionFunction> exes, bool isEvent = false)
		{
			// Start indexes are counted from the first init command. Functions are compiled before
			// events, so functions follow init and events follow all functions, in GetScriptList's
			// order.
			int nowPos = m_currentScript.m_init.Count;
			int exeCount = exes.Count;
			if (isEvent)
			{
				foreach (SingleFunction singleF in m_currentScript.m_functions)
				{
					nowPos += singleF.m_commands.Count;
				}
			}
			else
			{
				foreach (SingleFunction singleF in m_currentScript.m_events)
				{
					nowPos += singleF.m_commands.Count;
				}
			}
			for (int i = 0; i < exeCount; i++)
			{
				ExecutionFunction exe = exes[i];
				SingleFunction singleF;
				if (GetOneFunction(exe, out singleF, isEvent) == false)
				{
					return false;
				}
				// For example, with 5 init commands and functions of 10 and 4 commands, they start
				// at 5 and 15, and events start at 19.
				singleF.startIndex = nowPos;
				if (isEvent)
				{
					m_currentScript.m_events.Add(singleF);
				}
				else
				{
					m_currentScript.m_functions.Add(singleF);
				}
				nowPos += singleF.m_commands.Count;
			}
			return true;
		}
		/// <summary>
		/// 设置脚本的Init
		/// </summary>
		/// <returns></returns>
		private bool BuildInit()
		{
			// Builds the init block: create the script variables, run their initializers, call the
			// before functions, then RET_EVENT.
			CommandElement cmdEle;
			foreach (DefineVariable defVar in m_currentDes.m_defVar)
			{
				SingleValue value = new SingleValue();
				value.name = defVar.name;
				value.pType = defVar.type;
				m_currentScript.m_values.Add(value);
				cmdEle = new CommandElement();
				cmdEle.value = (short)GetParamLenth(value.pType);
				// Each int variable gets its own PUSH 1 in declaration order, so variable i lands
				// in slot i. That is how GetValue addresses the local region.
				if (cmdEle.value == 0)
				{
					cmdEle.thisType = CommandElement.ElementType.PUSH;
					cmdEle.value = 1;
				}
				else
				{
					cmdEle.thisType = CommandElement.ElementType.CREATE_REF;
				}
				m_currentScript.m_init.Add(cmdEle);
			}
			foreach (CalcElement calc in m_currentDes.m_calcs)
			{
				{
					if (GetCommands(calc, ref m_currentScript.m_init) == false)
					{
						return false;
					}
				}
			}
			// These calls go through the isBefore path, so only BeforeFunctions names resolve.
			foreach (CallFunction singleFun in m_currentDes.m_before)
			{
				if (CallUserFunction(singleFun, 
					ref m_currentScript.m_init) == false)
				{
					return false;
				}
			}
			cmdEle = new CommandElement();
			cmdEle.thisType = CommandElement.ElementType.RET_EVENT;
			cmdEle.value = 0;
			m_currentScript.m_init.Add(cmdEle);
			return true;
		}
		/// <summary>
		/// 设置脚本的函数和事件定义
		/// </summary>
		/// <returns></returns>
		private bool BuildFunctions()
		{
			// Functions must be compiled before events, because GetFunctions for events counts the
			// function lengths to place the events.
			if (GetFunctions(m_currentDes.m_functions, false) == false)
			{
				return false;
			}
			if (GetFunctions(m_currentDes.m_events, true) == false)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// 构建命令结构
		/// </summary>
		/// <param name="des"></param>
		/// <returns></returns>
		private List<CommandElement> m_needChageAddress = new List<CommandElement>();
		/// <summary>
		/// Computes the code start, which is the event table plus all resource words, and makes
		/// addresses absolute. For example, 2 table words and 3 resource words give 5.
		/// </summary>
		private bool CheckHex()
		{
			int destPos = m_currentScript.m_eventTable.Length;
			foreach (LocalResource res in m_currentScript.m_resources)
			{
				destPos += res.lenth;
			}
			m_currentScript.m_eventTable[0] = (UInt32)destPos;
			// Only CALL_LOCAL commands are expected here; anything else fails with Error_10. The
			// relocated value still passes through GetInt's 16-bit truncation.
			foreach(CommandElement cmdEle in m_needChageAddress)
			{
				if (cmdEle.thisType == CommandElement.ElementType.CALL_LOCAL)
				{
					cmdEle.value += (short)destPos;
				}
				else
				{
					m_errorInfo = "Error_10:";
					return false;
				}
			} 
			for (int i = 1; i < m_currentScript.m_eventTable.Length;i++ )
			{
				m_currentScript.m_eventTable[i] = 0;
			} 
			// Entry i+1 receives the absolute start of the event named EventFunctions[i]. Names
			// with no compiled event keep 0.
			for (int i = 0; i < ScriptCheckCode.EventFunctions.Count; i++)
			{
				foreach (SingleFunction singleF in m_currentScript.m_events)
				{
					if (singleF.name == ScriptCheckCode.EventFunctions[i])
					{
						m_currentScript.m_eventTable[i + 1] = (UInt32)(singleF.startIndex + destPos);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// 从动画脚本说明中取得脚本
		/// </summary>
		/// <param name="des"></param>
		/// <returns></returns>
		private bool BuildScript(ScriptDescribe des)
		{
			// Resets the per-compile state so that relocations and push counts from an earlier
			// compile do not leak in.
			m_currentDes = des;
			m_currentScript = new SingleCartoon();
			m_needChageAddress.Clear();
			m_currentFunPush = 0;
			if (BuildInit() == false)
			{
				return false;
			}
			if (BuildFunctions() == false)
			{
				return false;
			}
			// Relocation runs last, because functions can still add resources and so move the code
			// start.
			if (CheckHex() == false)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// 求出动画脚本以hex的数量
		/// </summary>
		/// <param name="script"></param>
		/// <returns></returns>
		private int GetScriptSize(SingleCartoon script)
		{
			// Counts words in the same order and sizes that GetScriptList emits.
			int size =  m_currentScript.m_eventTable.Length;
			foreach (LocalResource res in script.m_resources)
			{
				size += res.lenth;
			}
			size += script.m_init.Count;
			foreach (SingleFunction singleF in script.m_functions)
			{
				size += singleF.m_commands.Count;
			}
			foreach (SingleFunction singleF in script.m_events)
			{
				size += singleF.m_commands.Count;
			}
			return size;
		}

		private void GetScriptList(SingleCartoon script, ref List<uint> list)
		{
			// The layout must match the address arithmetic: event table, then resources, then
			// init, then functions, then events.
			foreach (uint entry in script.m_eventTable)
			{
				list.Add(entry);
			}
			foreach (LocalResource res in script.m_resources)
			{
				if (res.value.GetType() == typeof(Int32))
				{
					Int32 value = (Int32)res.value;
					list.Add((uint)value);
				}
				else
				{
					// String buffers are already padded to lenth words, so every byte is
					// converted.
					ByteToInt(res.buff,ref list);
				}
			}
			foreach (CommandElement cmdEle in script.m_init)
			{
				list.Add(cmdEle.GetInt());
			}
			foreach (SingleFunction singleF in script.m_functions)
			{
				foreach (CommandElement cmdEle in singleF.m_commands)
				{
					list.Add(cmdEle.GetInt());
				}
			}
			foreach (SingleFunction singleF in script.m_events)
			{
				foreach (CommandElement cmdEle in singleF.m_commands)
				{
					list.Add(cmdEle.GetInt());
				}
			}
		}
		#endregion
		#region 外部函数##########################################################
		/// <summary>
		/// Stays set after Compile, including after a failed one, and is what OutAsmFile lists.
		/// </summary>
		private SingleCartoon m_currentScript;
		private ScriptDescribe m_currentDes;
		/// <summary>
		/// Receives codes such as "Error_6|name" followed by the unresolved name, or the text of an
		/// exception from OutAsm.
		/// </summary>
		private string m_errorInfo = "";
		/// <summary>
		/// 对外接口
		/// </summary>
		/// <param name="des"></param>
		/// <param name="list"></param>
		/// <param name="errorText"></param>
		/// <returns></returns>
		public bool Compile(ScriptDescribe des, out List<uint> list, out String errorText)
		{
			// On success list holds the encoded words and errorText is empty. On failure list is
			// null and errorText carries m_errorInfo.
			if (BuildScript(des) == true)
			{
				list = new List<uint>();
				GetScriptList(m_currentScript, ref list);
				errorText = "";
				return true;
			}
			else
			{
				list = null;
				errorText = m_errorInfo;
			}
			return false;
		}
		/// <summary>
		/// 以文件输出动画脚本信息。
		/// </summary>
		/// <returns></returns>
		public bool OutAsmFile(string name)
		{
			// Lists the script from the latest Compile. Before any Compile it is null, and OutAsm
			// reports the resulting exception by returning false.
			return OutAsm(name, m_currentScript);
		}

		private bool OutAsm(string name, SingleCartoon script)
		{
			StreamWriter sw = null;
			try
			{
				// Writes to the given name with ".txt" appended. Each line starts with a
				// four-digit hex word address that follows the encoded layout.
				sw = new StreamWriter(name + ".txt");
				int pos = 0;
				sw.WriteLine("//Event table");
				foreach (UInt32 entry in script.m_eventTable)
				{
					string value = String.Format("{0:X4}:\t{1:X8}",pos,entry);
					sw.WriteLine(value);
					pos ++;
				}
				sw.WriteLine("//Resource");
				foreach (LocalResource res in script.m_resources)
				{
					// Resource lines show the value and its length in words; strings are shown in
					// quotes.
					if (res.value.GetType() == typeof(Int32))
					{
						sw.WriteLine(String.Format("{0:X4}:\t{1},{2}", pos, res.value,res.lenth)); 
					}
					else
					{
						sw.WriteLine(String.Format("{0:X4}:\t\"{1}\",{2}", pos, res.value, res.lenth));
					}
					pos += res.lenth;
				}
				sw.WriteLine("//Init");
				foreach (CommandElement cmdEle in script.m_init)
				{
					string value = String.Format("{0:X4}:\t{1}", pos, cmdEle.GetString());
					value = value.PadRight(30) + cmdEle.GetHex();
					sw.WriteLine(value);
					pos++;
				}
				// Command lines show the mnemonic and decimal value padded to 30 columns, followed
				// by the 8-hex-digit encoding.
				foreach (SingleFunction singleF in script.m_functions)
				{
					sw.WriteLine("//Function " + singleF.name);
					foreach (CommandElement cmdEle in singleF.m_commands)
					{
						string value = String.Format("{0:X4}:\t{1}", pos, cmdEle.GetString());
						value = value.PadRight(30) + cmdEle.GetHex();
						sw.WriteLine(value);
						pos++;
					}
				}
				foreach (SingleFunction singleF in script.m_events)
				{
					sw.WriteLine("//Event " + singleF.name);
					foreach (CommandElement cmdEle in singleF.m_commands)
					{
						string value = String.Format("{0:X4}:\t{1}", pos, cmdEle.GetString());
						value = value.PadRight(30) + cmdEle.GetHex();
						sw.WriteLine(value);
						pos++;
					}
				}
				sw.Close();
			}
			catch (Exception ex)
			{
				// The exception text goes to m_errorInfo, and the false result is the only signal
				// to the caller.
				m_errorInfo = ex.ToString();
				return false;
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}
			return true;
		}
		#endregion
	}
}
