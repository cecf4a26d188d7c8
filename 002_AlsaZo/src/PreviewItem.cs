using UnityEngine;

namespace AlsaZo
{
  public struct PreviewItem
  {
    #region PUBLIC

    //member 
    public string name;
    public string value;
    //custom switch
    private bool keyValue;

    //constructor
    public PreviewItem(object n,object v)
    {
      this.name = n.ToString();
      this.value = v.ToString();
      this.keyValue = true;
    }
    public PreviewItem(object v)
    {
      this.name = "";
      this.value = v.ToString();
      this.keyValue = false;
    }
    //return key:value pair if named, return value if unnamed
    public override string ToString()
    {
      // Unnamed items print value alone, without the " : " separator.
      if (keyValue) { return string.Format("{0} : {1}", name, value); }
      else { return value; }
    }

    #endregion
  }
}  //namespace
