#pragma warning disable 1591

namespace eGazette.Droid {
    
    
    /// <summary>
    /// Class containing all of the resource files associated with the project.
    /// </summary>
    public partial class Resource {
        /// <summary>
        /// R.style class.
        /// </summary>
        public partial class Style {
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
