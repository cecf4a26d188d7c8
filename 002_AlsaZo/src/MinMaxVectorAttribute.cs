using UnityEngine;

namespace AlsaZo
{
   /// <summary>
   /// Attribute for showing value like a slider with max and min value.
   /// </summary>
   public class MinMaxVectorAttribute : PropertyAttribute
   {
      /// <summary>
      /// The bounds of the slider, passed through to the editor as given.
      /// </summary>
      public float min;
      public float max;
      public string label;

      public MinMaxVectorAttribute( float min, float max )
      {
         this.min = min;
         this.max = max;
         // Without a label argument, the label is always empty.
         this.label = string.Empty;
      }

      public MinMaxVectorAttribute( string lable, float min, float max )
      {
         this.min = min;
         this.max = max;
         this.label = lable;
      }
   }
}
