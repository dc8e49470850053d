// Stand-ins for Unity's UI package (Slider) and TextMeshPro (TMP_Text): plain values, nothing drawn.
using UnityEngine;

namespace UnityEngine.UI
{
   public class Slider : Behaviour
   {
      float _value;
      public float value { get => _value; set => _value = Mathf.Clamp01(value); }
   }
}

namespace TMPro
{
   public class TMP_Text : Behaviour
   {
      public string text = "";
      public void SetText(string text) => this.text = text;
   }
}
