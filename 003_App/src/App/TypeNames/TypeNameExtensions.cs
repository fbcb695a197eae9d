/*
 * Turns reflection Type objects into C#-style names and describes what a method returns.
 * GetCSharpTypeName first asks GetUnmodifiedTypeName whether the type is void, has open generic
 * parameters, or is an array or by-ref type. Those cases finish the name at once, with arrays and
 * by-ref types recursing through their element type. Otherwise it rewrites the backtick arity
 * marks in FullName as angle brackets filled with recursively named arguments. GetKeywordAliasName
 * and GetUnqualifiedName work from Type.ToString() instead, and the alias table is built once by
 * the static constructor.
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
        /// Maps full framework names to C# names; filled by the static constructor before any
        /// member is used.
        /// </summary>
        private static readonly Dictionary<string, string> KeywordAliases;
        /// <summary>
        /// Strips a by-ref marker before the lookup, e.g. "System.Int32&amp;" becomes
        /// "System.Int32" and returns "int"; a name not in the table comes back as the full
        /// ToString(), '&amp;' included.
        /// </summary>
        public static string GetKeywordAliasName(this Type type)
        {
            var name = type.ToString().Split('&')[0];
            if (!KeywordAliases.ContainsKey(name))
            {
                return type.ToString();
            }
            return KeywordAliases[name];
        }
        /// <summary>
        /// Keeps the text after the last '.', e.g. "System.Int32" gives "Int32"; a name with no dot
        /// is returned whole.
        /// </summary>
        public static string GetUnqualifiedName(this Type type)
        {
            var name = type.ToString();
            var index = name.LastIndexOf('.');
            if (index < 0)
            {
                return name;
            }
            return name.Substring(index + 1);
        }
        /// <summary>
        /// The flag is true when the returned name is final and the caller must not rework it.
        /// </summary>
        private static (string unmodifiedTypeName, bool typeModificationComplete) GetUnmodifiedTypeName(Type type)
        {
            if (type == typeof(void))
            {
                return ("void", true);
            }
            if (type.ContainsGenericParameters)
            {
                // Open generics keep the runtime's backtick form from ToString().
                return (type.ToString(), true);
            }
            // An array or by-ref type is named from its element type, so a generic element keeps
            // its arguments; an array adds its rank, e.g. "...List<System.Int32>[,]".
            if (type.IsArray)
            {
                return (GetCSharpTypeName(type.GetElementType()) + "[" + new string(',', type.GetArrayRank() - 1) + "]", true);
            }
            if (type.IsByRef)
            {
                // The by-ref marker is dropped by naming only the element type.
                return (GetCSharpTypeName(type.GetElementType()), true);
            }
            // Any other type returns its FullName without '&' and the flag false, so the caller
            // still applies generic formatting.
            return (type.FullName.Split('&')[0], false);
        }
        public static string GetCSharpTypeName(this Type type)
        {
            (string unmodifiedTypeName, bool typeModificationComplete) = GetUnmodifiedTypeName(type);
            if (typeModificationComplete)
            {
                return unmodifiedTypeName;
            }
            var name = type.FullName.Split('&')[0];
            // FullName marks generic arity with a backtick, e.g.
            // "System.Collections.Generic.List`1[...]"; each such mark gets C#-style angle
            // brackets below.
            var indexOfGenericTypeArguments = name.IndexOf('`');
            if (!type.IsGenericType && indexOfGenericTypeArguments < 0)
            {
                if (!type.ContainsGenericParameters)
                {
                    return type.ToString().Split('&')[0];
                }
                return name.Split('&')[0];
            }
            // Arguments are rendered recursively, so List<Dictionary<string,int>> nests fully,
            // though each argument keeps its namespace-qualified name. Each '+'-joined part of the
            // name, a type and then the types nested in it, takes as many of them as its own "`n"
            // counts, so "Dictionary`2+KeyCollection" gives "Dictionary<..., ...>.KeyCollection".
            var elements = new Queue<string>(type.GetGenericArguments().Select(GetCSharpTypeName));
            // Split('[')[0] removes the bracketed argument list from FullName before splitting on
            // '+' into the outer and nested type names.
            name = string.Join(".", name.Split('[')[0].Split('+').Select(part =>
            {
                var tick = part.IndexOf('`');
                // int.Parse reads the digits after the backtick as the number of arguments to
                // dequeue, so "List`1" takes one.
                return tick < 0 ? part : part.Substring(0, tick) + $"<{string.Join(", ", Enumerable.Range(0, int.Parse(part.Substring(tick + 1))).Select(_ => elements.Dequeue()))}>";
            }));
            return name;
        }
        /// <summary>
        /// Reports whether the method is static, its return type (null for void), whether it is
        /// async, and the T of a Task&lt;T&gt; result.
        /// </summary>
        public static void GetMethodReturnInfo(MethodInfo methodInfo, out bool isStatic, out Type returnType, out bool isAsync, out Type asyncResultType)
        {
            isStatic = methodInfo.IsStatic;
            returnType = methodInfo.ReturnType;
            if (returnType == typeof(void))
            {
                returnType = null;
            }
            // Async is decided by the compiler-emitted AsyncStateMachineAttribute, so a method
            // that returns Task<T> without the async keyword reports false.
            isAsync = methodInfo.GetCustomAttribute<AsyncStateMachineAttribute>() != null;
            // Only Task<T> yields a result type; a plain Task or any other awaitable leaves
            // asyncResultType null.
            if (isAsync && returnType != null && returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                asyncResultType = returnType.GetGenericArguments()[0];
                return;
            }
            asyncResultType = null;
        }
        static TypeNameExtensions()
        {
            KeywordAliases = new Dictionary<string, string>
            {
                { "System.Boolean", "bool" },
                { "System.Char", "char" },
                { "System.Byte", "byte" },
                { "System.SByte", "sbyte" },
                { "System.Int16", "short" },
                { "System.UInt16", "ushort" },
                { "System.Int32", "int" },
                { "System.UInt32", "uint" },
                { "System.Int64", "long" },
                { "System.UInt64", "ulong" },
                { "System.Single", "float" },
                { "System.Double", "double" },
                { "System.Decimal", "decimal" },
                { "System.String", "string" },
                { "System.IntPtr", "IntPtr" },
                { "System.UIntPtr", "UIntPtr" },
                { "System.Void", "void" }
            };
        }
    }
}
