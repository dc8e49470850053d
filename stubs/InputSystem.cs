// A small working replacement for the Input System's InputAction. The device's side is two calls: Perform
// (a key pressed or a stick moved, with its value) and Cancel (let go); both call back only while enabled.
using System;

namespace UnityEngine.InputSystem
{
   public class InputAction
   {
      public struct CallbackContext
      {
         internal object value;
         public T ReadValue<T>() where T : struct => value is T v ? v : default;
      }

      public event Action<CallbackContext> performed, canceled;
      public bool enabled { get; private set; }

      public void Enable() => enabled = true;
      public void Disable() => enabled = false;

      public void Perform(object value)
      {
         if (enabled) performed?.Invoke(new CallbackContext { value = value });
      }

      public void Cancel()
      {
         if (enabled) canceled?.Invoke(new CallbackContext());
      }
   }
}
