/*
 * Inspector property attribute carrying an optional label, empty unless the one-argument
 * constructor sets it.
 */
using UnityEngine;

namespace AlsaZo {
    public class LayerFieldAttribute : PropertyAttribute {
        public string label = string.Empty;

        public LayerFieldAttribute() { }
        public LayerFieldAttribute(string Label) {
            label = Label;
        }
    }
}
