namespace SylaTra.Properties {
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Resources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SylaTra.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    internal static System.Drawing.Bitmap DataPickerImages {
      get {
        object obj = ResourceManager.GetObject("DataPickerImages", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    
    internal static string DbfFunctions {
      get {
        return ResourceManager.GetString("DbfFunctions", resourceCulture);
      }
    }
    
    internal static string DbfTitles {
      get {
        return ResourceManager.GetString("DbfTitles", resourceCulture);
      }
    }
    
    internal static System.Drawing.Bitmap transfer_right {
      get {
        object obj = ResourceManager.GetObject("transfer_right", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
  }
}
