namespace SyvoTor.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				bool flag = SyvoTor.Properties.Resources.resourceMan == null;
				if (flag)
				{
					SyvoTor.Properties.Resources.resourceMan = new global::System.Resources.ResourceManager("SyvoTor.Properties.Resources", typeof(SyvoTor.Properties.Resources).Assembly);
				}
				return SyvoTor.Properties.Resources.resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return SyvoTor.Properties.Resources.resourceCulture;
			}
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				SyvoTor.Properties.Resources.resourceCulture = value;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextOne()
		{
			return SyvoTor.Properties.Resources.ResourceManager.GetString(ResourceStrings.GetString(2154), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextTwo()
		{
			return SyvoTor.Properties.Resources.ResourceManager.GetString(ResourceStrings.GetString(2186), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextThree()
		{
			return (string)GetResourceString(SyvoTor.Properties.Resources.ResourceManager, ResourceStrings.GetString(2218), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextFour()
		{
			return SyvoTor.Properties.Resources.ResourceManager.GetString(ResourceStrings.GetString(2264), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextFive()
		{
			return SyvoTor.Properties.Resources.ResourceManager.GetString((string)DecodeKey(2312), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextSix()
		{
			return (string)GetResourceString(SyvoTor.Properties.Resources.ResourceManager, ResourceStrings.GetString(2362), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextSeven()
		{
			return SyvoTor.Properties.Resources.ResourceManager.GetString((string)DecodeKey(2406), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextEight()
		{
			return (string)GetResourceString(SyvoTor.Properties.Resources.ResourceManager, ResourceStrings.GetString(2438), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static string GetTextNine()
		{
			return (string)GetResourceString(SyvoTor.Properties.Resources.ResourceManager, ResourceStrings.GetString(2486), SyvoTor.Properties.Resources.resourceCulture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetResourceString(object manager, object name, object culture)
		{
			return ((global::System.Resources.ResourceManager)manager).GetString((string)name, (global::System.Globalization.CultureInfo)culture);
		}

		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object DecodeKey(int index)
		{
			return ResourceStrings.GetString(index);
		}

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;
	}
}
