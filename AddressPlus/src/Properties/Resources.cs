/*
 * Typed access to bitmaps stored in the assembly's embedded resources, through one shared
 * ResourceManager; each property looks its image up by name on every call.
 */
namespace AddressPlus.Properties {
    
    
    /// <summary>The program's images, from Resources.resx.</summary>
    internal class Resources {
        
        /// <summary>
        /// Created once, when the class is first used; if no resource set has this base name,
        /// lookups throw MissingManifestResourceException.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("AddressPlus.Properties.Resources", typeof(Resources).Assembly);
        
        internal static global::System.Drawing.Bitmap btnOK {
            get {
                // GetObject gives null for a name the resource set lacks, so the cast then gives
                // null rather than throwing.
                return ((global::System.Drawing.Bitmap)(resourceMan.GetObject("btnOK")));
            }
        }
        
        internal static global::System.Drawing.Bitmap btnCancel {
            get {
                return ((global::System.Drawing.Bitmap)(resourceMan.GetObject("btnCancel")));
            }
        }
        
        internal static global::System.Drawing.Bitmap btnReset {
            get {
                return ((global::System.Drawing.Bitmap)(resourceMan.GetObject("btnReset")));
            }
        }
    }
}
