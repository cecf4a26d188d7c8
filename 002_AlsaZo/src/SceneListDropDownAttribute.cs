using UnityEngine;

namespace AlsaZo
{
    //Add to field to get drop down list of scenes that exist in project
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class SceneListDropDownAttribute : PropertyAttribute
    {
        public SceneListDropDownAttribute() { }
    }
}
