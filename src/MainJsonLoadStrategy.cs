/*
 * Loads the main JSON through LoadJson and hands the result to the ContentDataManager, reporting
 * through OnMainJsonLoaded whether the version changed. A failed load waits one second and retries
 * without forcing a download.
 */
using System.Collections;
using UnityEngine;
using Syvelix.BravaVo;

public class MainJsonLoadStrategy : AContentLoadStrategy {
  private bool _forceUpdate;

  /// <summary>
  /// Default constructor calling the original from the base class.
  /// </summary>
  /// <param name="controller">Calling main thread controller.</param>
  public MainJsonLoadStrategy(MonoBehaviour controller, bool forceUpdate) : base(controller) {
    _forceUpdate = forceUpdate;
  }

  /// <inheritdoc/>
  public override IEnumerator Execute (ContentDataManager manager) {
    // An empty placeholder gives the version comparison below an object to read on the first run.
    if (manager.MainJsonData == null)
      manager.MainJsonData = new MainJsonData ();

    MainJsonData mainJsonData = new MainJsonData ();
    string mainJsonUrl = ContentTreeInfo.GetMainJsonUrl();
    yield return _controller.StartCoroutine (LoadJson<MainJsonData>(ContentTreeInfo.MainJsonLocalPath, mainJsonUrl, mainJsonData, (JsonData value) => {
        mainJsonData = (MainJsonData) value;
    }, _forceUpdate));

    if (mainJsonData.State == ContentTreeInfo.ContentState.Available) {
      // The placeholder's version is unset, so it differs from any loaded version and the first
      // successful load counts as new.
      if (mainJsonData.Version != manager.MainJsonData.Version) {
        Debug.Log (manager.Tag + "MainJson loaded!");
        manager.MainJsonData = mainJsonData;
        manager.OnMainJsonLoaded (true);
      }
      else {
        manager.OnMainJsonLoaded (false);
      }
    }
    else {
      Debug.Log (manager.Tag + "Retrying to load MainJson...");
      yield return new WaitForSeconds (1f);
      // Retries read the cached local file first, when one exists, instead of forcing another
      // download.
      _forceUpdate = false;
      yield return _controller.StartCoroutine (Execute (manager));
    }
  }
}
