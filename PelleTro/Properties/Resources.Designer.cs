using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
namespace PelleTro.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(PelleTro.Properties.Resources.resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("PelleTro.Properties.Resources", typeof(PelleTro.Properties.Resources).Assembly);
					PelleTro.Properties.Resources.resourceMan = resourceManager;
				}
				return PelleTro.Properties.Resources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return PelleTro.Properties.Resources.resourceCulture;
			}
			set
			{
				PelleTro.Properties.Resources.resourceCulture = value;
			}
		}

		internal Resources()
		{
		}
	}
}
