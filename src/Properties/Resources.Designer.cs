//------------------------------------------------------------------------------
// The strongly typed class of Resources.resx, in the shape that the resource designer writes.
//------------------------------------------------------------------------------
namespace selveVo.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("selveVo.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>The html test page, which opens "vddocument.vds" with vdWebControl.js.</summary>
        internal static string Webpage
        {
            get { return ResourceManager.GetString("Webpage"); }
        }
    }
}
