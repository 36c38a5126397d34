using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace BelraRia.EDiscovery.Common.Tools
{
	public static class ReflectionHelper
	{
		/// <summary>
		/// Builds a C#-like signature string. With callable set, modifiers, return type and
		/// parameter types are left out and an extension method's first parameter is dropped, so
		/// the result reads like a call site, e.g. "Foo&lt;T&gt;(a, b)".
		/// </summary>
		public static string GetSignature(MethodInfo method, bool callable = false)
		{
			bool first = true;
			var sb = new StringBuilder();

			if ( !callable )
			{
				//declaration
				if ( method.IsPublic )
				{
					sb.Append("public ");
				}
				else if ( method.IsPrivate )
				{
					sb.Append("private ");
				}
				else if ( method.IsAssembly )
				{
					sb.Append("internal ");
				}
				else if ( method.IsFamilyOrAssembly )
				{
					sb.Append("protected internal ");
				}
				// Checked separately from the chain above; IsFamily is true only for plain
				// protected methods.
				if ( method.IsFamily )
				{
					sb.Append("protected ");
				}
				if ( method.IsStatic )
				{
					sb.Append("static ");
				}
				sb.Append( TypeName( method.ReturnType ) );
				sb.Append(' ');
			}
			// Name
			sb.Append(method.Name);

			// GenericArguments
			if (method.IsGenericMethod)
			{
				sb.Append("<");
				foreach (var genericArgument in method.GetGenericArguments())
				{
					if (first)
						first = false;
					else
						sb.Append(", ");
					sb.Append(TypeName(genericArgument));
				}
				sb.Append(">");
			}
			sb.Append("(");

			//params
			first = true;
			bool skipFirstArgument = false;
			foreach ( var pi in method.GetParameters() )
			{
				if ( first )
				{
					first = false;
					// Only the first parameter of an extension method is the "this" target.
					if ( method.IsDefined(typeof(ExtensionAttribute), false) )
					{
						if ( callable )
						{
							// The skipped first parameter wrote no text, so the next parameter
							// must not be preceded by a comma.
							skipFirstArgument = true;
							continue; //don't want to see the this
						}
						sb.Append("this ");
					}
				}
				else if ( skipFirstArgument )
				{
					skipFirstArgument = false;
				}
				else
				{
					sb.Append(", ");
				}
				// Out parameters are by-ref too, so they are told apart first; a by-ref type prints
				// as its element type.
				if ( pi.IsOut)
				{
					sb.Append("out ");
				}
				else if ( pi.ParameterType.IsByRef )
				{
					sb.Append( "ref " );
				}
				if ( !callable )
				{
					sb.Append( TypeName( pi.ParameterType.IsByRef ? pi.ParameterType.GetElementType() : pi.ParameterType ) );
					sb.Append( ' ' );
				}
				sb.Append( pi.Name );
			}
			sb.Append(")");
			return sb.ToString();
		}
		public static string TypeName( Type type )
		{
			// Nullable value types print as their underlying name plus "?", e.g. Nullable<Int32>
			// gives "Int32?", because the keyword table below is skipped for them.
			Type nullableValueType = Nullable.GetUnderlyingType(type);
			if ( nullableValueType != null )
			{
				return $"{nullableValueType.Name}?";
			}
			if ( !type.IsGenericType )
			{
				switch ( type.Name )
				{
					case "Boolean":
						return "bool";
					case "String":
						return "string";
					case "Int32":
						return "int";
					case "Int64":
						return "long";
					case "Decimal":
						return "decimal";
					case "Object":
						return "object";
					case "String[]":
						return "string[]";
					case "Int32[]":
						return "int[]";
					case "Int64[]":
						return "long[]";
					case "Decimal[]":
						return "decimal[]";
					case "Object[]":
						return "object[]";
					case "Void":
						return "void";
					default:
						// Types outside the table print fully qualified; FullName can be null for
						// generic parameters such as T, so the short name is used then.
						return string.IsNullOrWhiteSpace( type.FullName ) ? type.Name : type.FullName;
				}
			}
			// Generic type names carry an arity suffix after '`', e.g. "List`1", which is cut off
			// before the arguments are appended. A type nested in a generic type may have no '`'
			// in its own name, e.g. "KeyCollection", which is then kept whole.
			int aritySuffix = type.Name.IndexOf( '`' );
			StringBuilder sb = new StringBuilder( aritySuffix < 0 ? type.Name : type.Name.Substring( 0, aritySuffix ) );
			sb.Append( '<' );
			bool first = true;
			foreach ( Type t in type.GetGenericArguments() )
			{
				if ( !first )
				{
					sb.Append( ',' );
				}
				sb.Append( TypeName( t ) );
				first = false;
			}
			sb.Append( '>' );
			return sb.ToString();
		}
		public static MethodInfo[] GetPublicMethods( Type type )
		{
			// Type.GetMethods on an interface does not include methods of inherited interfaces, so
			// the interface graph is walked breadth-first; "done" stops an interface reached along
			// two paths from being queued twice.
			if ( type.IsInterface )
			{
				// this method will correctly get public instance methods from this interface the method & its base interfaces

				var list = new System.Collections.Generic.List<MethodInfo>();
				var done = new System.Collections.Generic.List<Type>();
				var queue = new System.Collections.Generic.Queue<Type>();

				done.Add( type );
				queue.Enqueue( type );

				while ( queue.Count > 0 )
				{
					var current = queue.Dequeue();

					foreach (var ifce in current.GetInterfaces())
					{
						if ( done.Contains(ifce) )
							continue;

						done.Add( ifce );
						queue.Enqueue( ifce );
					}

					var newMethods =
						current.GetMethods( BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy )
							.Where( x => !list.Contains( x ) );

					// Each interface's methods go in front, so methods of base interfaces end up
					// before those of the interfaces that inherit them.
					list.InsertRange( 0, newMethods );
				}

				return list.ToArray();
			}

			return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		}
	}
}
