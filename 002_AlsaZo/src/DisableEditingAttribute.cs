/*
 * Unity property attribute carrying an optional label string; it holds data and draws nothing.
 */
using UnityEngine;
namespace AlsaZo {
    
    public class DisableEditingAttribute : PropertyAttribute {
		public string label;

        public DisableEditingAttribute() {}
        public DisableEditingAttribute(string label) {
			this.label = label;
        }
    }
}
