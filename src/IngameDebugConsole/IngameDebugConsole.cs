/*
 * Marks methods as debug console commands with a command name and description; AllowMultiple lets
 * one method carry several commands. ConsoleMethodInfo holds a reflected method with its parameter
 * types, target instance and signature text, and IsValid says whether it can still be invoked.
 */
using System;
using System.Reflection;

namespace IngameDebugConsole
{
	[AttributeUsage( AttributeTargets.Method, Inherited = false, AllowMultiple = true )]
	public class ConsoleMethodAttribute : Attribute
	{
		private string m_command;
		private string m_description;

		public ConsoleMethodAttribute( string command, string description )
		{
			m_command = command;
			m_description = description;
		}

		public string Command { get { return m_command; } }
		public string Description { get { return m_description; } }
	}

	public class ConsoleMethodInfo
	{
		public readonly MethodInfo method;
		public readonly Type[] parameterTypes;
		public readonly object instance;
		public readonly string signature;

		public ConsoleMethodInfo( MethodInfo method, Type[] parameterTypes, object instance, string signature )
		{
			this.method = method;
			this.parameterTypes = parameterTypes;
			this.instance = instance;
			this.signature = signature;
		}

		public bool IsValid()
		{
			// Static methods need no target. Instance methods need a target that is non-null and
			// does not report itself equal to null, as a destroyed Unity object does through its
			// Equals override.
			return method.IsStatic || ( instance != null && !instance.Equals( null ) );
		}
	}
}
