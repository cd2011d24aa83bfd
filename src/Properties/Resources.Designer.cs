namespace Spectr3NotebookTape.Properties
{
  using System.Reflection;
  [System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
  class Resources
  {
    static global::System.Resources.ResourceManager resourceMan;
    static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Spectr3NotebookTape.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return resourceCulture;
      }
      set
      {
        resourceCulture = value;
      }
    }
    internal static System.Drawing.Bitmap close_24x24
    {
      get
      {
        object obj = ResourceManager.GetObject("close_24x24", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    internal static System.Drawing.Bitmap connect24x24
    {
      get
      {
        object obj = ResourceManager.GetObject("connect24x24", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    internal static System.Drawing.Bitmap disconnect24x24
    {
      get
      {
        object obj = ResourceManager.GetObject("disconnect24x24", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    internal static System.Drawing.Bitmap edit_delete_24x24
    {
      get
      {
        object obj = ResourceManager.GetObject("edit-delete_24x24", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    internal static System.Drawing.Bitmap open_file24x24
    {
      get
      {
        object obj = ResourceManager.GetObject("open_file24x24", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    internal static System.Drawing.Bitmap Open24x24
    {
      get
      {
        object obj = ResourceManager.GetObject("Open24x24", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
    internal static System.Drawing.Bitmap Save_icon
    {
      get
      {
        object obj = ResourceManager.GetObject("Save_icon", resourceCulture);
        return ((System.Drawing.Bitmap)(obj));
      }
    }
  }
}
