/*
 * Turns reflection Type objects into names for display: C# keyword aliases for built-in types
 * through a lookup table, names without their namespace, and generic names written with angle
 * brackets, where ToReadableName recurses over the type arguments. A trailing '&', which marks
 * by-reference types, is cut before lookups are made and names are built. DescribeReturnType
 * separately reads whether a method is static, what it returns, whether it is async and what
 * result its Task<T> carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace App.TypeNames
{
	internal static partial class TypeNameExtensions
	{
		/// <summary>
		/// Filled once by CreateTypeAliases during type initialization and only read afterwards;
		/// keys are full names without any trailing '&amp;'.
		/// </summary>
		private static readonly global::System.Collections.Generic.Dictionary<string, string> TypeAliases = CreateTypeAliases();
		public static string ToAliasedName(this global::System.Type type)
		{
			// Cutting the '&' lets a by-ref int ("System.Int32&") map to "int"; a type missing
			// from the table falls back to its FullName, with the '&' kept.
			string key = type.FullName.TrimEnd(new global::System.Char[1]
			{
				'&'
			});
			if (!TypeAliases.ContainsKey(key))
			{
				return type.FullName;
			}
			return TypeAliases[key];
		}

		public static string ToUnqualifiedName(this global::System.Type type)
		{
			string fullName = type.FullName;
			// Only the last '.' before any generic argument list counts, so a namespace-qualified
			// name such as "App.TypeNames.Foo" gives "Foo"; a name without a dot is returned as it
			// stands.
			int index = fullName.Split('[')[0].LastIndexOf('.');
			if (index < 0)
			{
				return fullName;
			}
			return fullName.Substring(index + 1);
		}

		/// <summary>
		/// Item2 true marks a name that ToReadableName returns as it stands: "void" for System.Void
		/// and the full name for any array; every other type gets false and its short name.
		/// </summary>
		private static global::System.ValueTuple<string, bool> GetSimpleName(global::System.Type type)
		{
			if (type == typeof(void))
			{
				return new global::System.ValueTuple<string, bool>("void", item2: true);
			}
			if (type.IsArray)
			{
				return new global::System.ValueTuple<string, bool>(type.FullName, item2: true);
			}
			return new global::System.ValueTuple<string, bool>(type.Name.TrimEnd(new global::System.Char[1]
			{
				'&'
			}), item2: false);
		}

		public static string ToReadableName(this global::System.Type type)
		{
			global::System.ValueTuple<string, bool> simple = GetSimpleName(type);
			if (simple.Item2)
			{
				return simple.Item1;
			}
			string name = type.Name.TrimEnd(new global::System.Char[1]
			{
				'&'
			});
			// A generic type definition's name carries "`n" with its parameter count, e.g.
			// "List`1"; everything from the tick on is cut before the arguments are appended. A
			// class nested in a generic one has no tick of its own and is named as it stands.
			int tick = name.IndexOf('`');
			if (!type.IsGenericType || tick < 0)
			{
				if (!type.IsArray)
				{
					return type.FullName.Trim(new global::System.Char[1]
					{
						'&'
					});
				}
				return name.TrimEnd(new global::System.Char[1]
				{
					'&'
				});
			}
			// Worked: List<int> gives "List", and its argument Int32 is not generic and yields its
			// full name, so the result is "List<System.Int32>"; the alias table is not consulted
			// on this path.
			name = name.Substring(0, tick);
			global::System.Collections.Generic.IEnumerable<string> arguments = global::System.Linq.Enumerable.Select(type.GetGenericArguments(), (global::System.Func<global::System.Type, string>)ToReadableName);
			name = global::System.String.Concat(name, "<", global::System.String.Join(", ", arguments), ">");
			return name;
		}

		public static void DescribeReturnType(global::System.Reflection.MethodInfo methodInfo, out bool isStatic, out global::System.Type returnType, out bool isAsync, out global::System.Type asyncResultType)
		{
			isStatic = methodInfo.IsStatic;
			returnType = methodInfo.ReturnType;
			// A void method reports null here, so null rather than typeof(void) means the method
			// returns nothing.
			if (returnType == typeof(void))
			{
				returnType = null;
			}
			// True only for methods carrying AsyncStateMachineAttribute, as C# async methods do;
			// an async void method gives isAsync true with returnType null.
			isAsync = methodInfo.GetCustomAttribute(typeof(AsyncStateMachineAttribute)) != null;
			// Only Task<T> yields a result type: async Task<int> gives Int32, while async Task or
			// ValueTask<T> gives null.
			if (isAsync && returnType != null && returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
			{
				asyncResultType = returnType.GetGenericArguments()[0];
			}
			else
			{
				asyncResultType = null;
			}
		}

		// The other half of this partial class owns the static constructor.
		private static global::System.Collections.Generic.Dictionary<string, string> CreateTypeAliases()
		{
			// The table must be ready before GetString is read for the last entry.
			StringTable.ConstantsReader.Initialize();
			global::System.Collections.Generic.Dictionary<string, string> dictionary = new global::System.Collections.Generic.Dictionary<string, string>();
			dictionary.Add("System.Int32", "int");
			dictionary.Add("System.String", "string");
			dictionary.Add("System.Boolean", "bool");
			dictionary.Add("System.Char", "char");
			dictionary.Add("System.Byte", "byte");
			dictionary.Add("System.Double", "double");
			dictionary.Add("System.Single", "float");
			dictionary.Add("System.Object", "object");
			dictionary.Add("System.Int16", "short");
			dictionary.Add("System.Int64", "long");
			dictionary.Add("System.UInt16", "ushort");
			dictionary.Add("System.UInt32", "uint");
			dictionary.Add("System.UInt64", "ulong");
			dictionary.Add("System.SByte", "sbyte");
			dictionary.Add("System.Void", "void");
			dictionary.Add("System.Decimal", "decimal");
			dictionary.Add(StringTable.ConstantsReader.GetString(2766), StringTable.ConstantsReader.GetString(2800));
			return dictionary;
		}
	}
}
