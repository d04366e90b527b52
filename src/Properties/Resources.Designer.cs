namespace Velneto.DocumentImaging.Wizard.Properties
{
    /// <summary>
    /// The library's resources: error texts, button captions and bitmaps.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Velneto.DocumentImaging.Wizard.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
