using System;

namespace Syvelix.BravaVo {
  /// <summary>
  /// Exception to be thrown when using GroupDatas.
  /// </summary>
  public class ItemNotFoundException : Exception
  {
    /// <summary>
    /// Message is also logged by Assert before it is thrown.
    /// </summary>
    public ItemNotFoundException (string message) : base(message)
    {
    }

    /// <summary>
    /// Static method to be callend in routines nedding assert items in groups.
    /// </summary>
    /// <param name="item">Item to be asserted and can't be null.</param>
    /// <param name="id">Id of item to be logged in case of error.</param>
    public static void Assert (object item, string id) {
      // Logs a warning and throws for a null item; a non-null item passes silently.
      if (item == null) {
        string message = string.Format ("Item not found! id: {0}", id);
        UnityEngine.Debug.LogWarning(message);
        throw new ItemNotFoundException(message);
      }
    }
  }
}
