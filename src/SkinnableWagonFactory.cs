/*
 * Builds the pieces of a train that ride a circle, each from a prefab held by a
 * SkinnableLocomotiveController. Every Create method instantiates its prefab under the controller,
 * sets up the WagonController where there is one, links the piece to its neighbours and calls
 * CircleController.Init with an angle of WagonInitialAngle minus a running position. Wagon methods
 * take that position by ref and add the width measured on the wagon's own Spine skeleton, so the
 * caller threads one value through the calls in order. Each piece except a playground with isLast
 * false also becomes WorldManager.LastLocomotiveCircleController.
 */
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;
using Spine;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

public class SkinnableWagonFactory
{
    /// <summary>
    /// Static, so the special-wagon event is logged at most once while this value stays set,
    /// however many Elvivo wagons are built.
    /// </summary>
    private static bool _hasLoggedSpecialWagon = false;

    /// <summary>
    /// The locomotive ignores the running position: it sits at WagonInitialAngle + 2 and is
    /// recorded as both the first and the last circle controller until a wagon replaces the last.
    /// </summary>
    public static GameObject CreateLocomotive(SkinnableLocomotiveController controller)
    {
        var locomotiveGameObject = Object.Instantiate(controller._locomotivePrefab);
        locomotiveGameObject.transform.SetParentAndCopyTransform(controller.transform);

        var circleController = locomotiveGameObject.GetComponent<CircleController>();
        WorldManager.FirstLocomotiveCircleController = circleController;

        var wagonController = locomotiveGameObject.GetComponent<WagonController>();
        // The id is the GameObject name, which for an instantiated prefab carries Unity's (Clone)
        // suffix; playground, lullaby, party and stories wagons get their ids the same way.
        wagonController.WagonId = locomotiveGameObject.gameObject.name;

        circleController.Init(controller.LocomotiveRadius, Vector2.zero, controller.WagonInitialAngle + 2f, 360, false, 0);
        WorldManager.LastLocomotiveCircleController = circleController;

        return locomotiveGameObject;
    }

    private static void LogHasSpecialWagon(string specialWagon)
    {
        if (!_hasLoggedSpecialWagon)
        {
            _hasLoggedSpecialWagon = true;

            Dictionary<string, string> logData = new Dictionary<string, string>();
            logData.Add("Wagon", specialWagon);
            AnalyticsManager.Instance.LogEvent("Has Special Wagon", logData);
        }
    }

    /// <summary>
    /// Elvivo segments use a prefab loaded from Resources, not the controller's wagon prefab. A
    /// missing resource makes the Instantiate call fail.
    /// </summary>
    private static GameObject GetProperGameObjectBySegmentType(SkinnableLocomotiveController controller, MainJsonData.SegmentData segment)
    {
        if (segment.Type == MainJsonData.SegmentData.SegmentType.elvivo)
        {
            LogHasSpecialWagon("Elvivo");
            return Object.Instantiate(Resources.Load("ElvivoWagonClassic") as GameObject);
        }

        return Object.Instantiate(controller._wagonPrefab);
    }

    public static GameObject CreateVideoWagon(SkinnableLocomotiveController controller, MainJsonData.SegmentData segment, int count, ref float position)
    {        
        var wagon = GetProperGameObjectBySegmentType(controller, segment);
        wagon.transform.SetParentAndCopyTransform(controller.transform);

        var wagonController = wagon.GetComponent<WagonController>();
        SceneManager.RegisterLifeCycleListener(wagon, wagonController);
        // The URL scheme and scene category are chosen when the wagon is clicked, not when it is
        // built, so they follow whether the segment counts as a character segment at that moment.
        wagonController.OnClickAction = () =>
        {
            AnalyticsManager.VideoOrigin = string.Format("{0} Car", segment.Name);

            if (MainContentController.Instance.IsCharacterSegment(segment))
            {
                wagonController.UrlScheme = string.Format("bravavo://character/{0}", segment.GetGroupId());
                wagonController.SceneCategory = SceneData.SceneCategory.VideoWagon;
            }
            else
            {
                wagonController.UrlScheme = string.Format("bravavo://group/{0}", segment.Id);
                wagonController.SceneCategory = SceneData.SceneCategory.VideoGroupWagon;
            }
        };

        wagonController.WagonId = segment.Id;
        var circleController = wagon.GetComponent<CircleController>();
        WorldManager.LastLocomotiveCircleController = circleController;

        // Video wagons must carry SkinnableVideoWagonController; the other wagon kinds look up
        // SkinnableWagonController, whose SkeletonAnimation supplies the width.
        var skinnableWagonController = wagon.GetComponent<SkinnableVideoWagonController>();

        // A negative count is passed on unchanged; zero or more is passed as count + 1.
        controller.InitNeighbourWagons(skinnableWagonController, count >= 0 ? count + 1 : count);

        var skeleton = skinnableWagonController.SkeletonAnimation.skeleton;
        // Width step: the rear connection bone's world X minus the front one's, divided by
        // SpineVideoWagonDistanceFactor; with the rear at 3, the front at -1 and a factor of 0.05,
        // position grows by 80 before this wagon's angle is taken.
        position += ((skeleton.FindSlot(controller._rearConnection).Bone.WorldX - skeleton.FindSlot(controller._frontConnection).Bone.WorldX) / controller.SpineVideoWagonDistanceFactor);

        // Video wagons sit on a radius larger by WagonRadiusOffset, and their depth is
        // VideoWagonDepthOffset times count.
        circleController.Init(controller.LocomotiveRadius + controller.WagonRadiusOffset, new Vector2(0, 0), controller.WagonInitialAngle - position, 360, false, controller.VideoWagonDepthOffset * count);
        return wagon;
    }

    public static GameObject CreatePlayground(SkinnableLocomotiveController controller, bool isLast, ref float position)
    {
        var wagon = Object.Instantiate(controller._playgroundPrefab);
        CircleController circleController = wagon.GetComponent<CircleController>();

        // Only the playground flagged as last replaces the last circle controller.
        if (isLast)
        {
            WorldManager.LastLocomotiveCircleController = circleController;
        }

        wagon.transform.SetParentAndCopyTransform(controller.transform);

        var wagonController = wagon.GetComponent<WagonController>();
        wagonController.WagonId = wagon.gameObject.name;
        wagonController.UrlScheme = "bravavo://playground";
        wagonController.SceneCategory = SceneData.SceneCategory.Playground;
        wagonController.OnClickAction = () =>
                                            {
                                                // The analytics payload carries the current local
                                                // hour as text, for example "14" during the 2 p.m.
                                                // hour.
                                                var data = new Dictionary<string, string> { { "hora", DateTime.Now.Hour + string.Empty } };
                                                AnalyticsManager.Instance.LogFlurryTimedEvent("Abriu Vagão de Passatempos", data);
                                            };

        var skinnableWagonController = wagon.GetComponent<SkinnableWagonController>();

        controller.InitNeighbourWagons(skinnableWagonController, 0);

        var skeleton = skinnableWagonController.SkeletonAnimation.skeleton;
        var offset = ((skeleton.FindSlot(controller._rearConnection).Bone.WorldX - skeleton.FindSlot(controller._frontConnection).Bone.WorldX) / controller.SpinePlaygroundWagonDistanceFactor);

        // PlayGroundOffSet is subtracted from this wagon's width, so position grows by that much
        // less than the measured width.
        position += (offset - controller.PlayGroundOffSet);
        circleController.Init(controller.LocomotiveRadius, Vector2.zero, controller.WagonInitialAngle - position, 360, false, 0);

        SceneManager.RegisterLifeCycleListener(wagon, wagonController);

        return wagon;
    }

    public static GameObject CreateLullaby(SkinnableLocomotiveController controller, int itemsCount, ref float position)
    {
        var wagon = Object.Instantiate(controller._lullabyPrefab);
        var circleController = wagon.GetComponent<CircleController>();
        WorldManager.LastLocomotiveCircleController = circleController;

        wagon.transform.SetParentAndCopyTransform(controller.transform);

        var wagonController = wagon.GetComponent<WagonController>();
        wagonController.WagonId = wagon.gameObject.name;
        wagonController.UrlScheme = "bravavo://lullaby";
        wagonController.SceneCategory = SceneData.SceneCategory.Lullaby;
        // Lullaby and playground wagons set a fixed UrlScheme and scene category at build time;
        // their click action only logs a timed event.
        wagonController.OnClickAction = () =>
                                            {
                                                var data = new Dictionary<string, string> { { "hora", DateTime.Now.Hour + string.Empty } };
                                                AnalyticsManager.Instance.LogFlurryTimedEvent("Abriu Vagão Lullaby", data);
                                            };

        var skinnableWagonController = wagon.GetComponent<SkinnableWagonController>();

        controller.InitNeighbourWagons(skinnableWagonController, 0);

        var skeleton = skinnableWagonController.SkeletonAnimation.skeleton;
        // Lullaby, party and stories wagons reuse SpinePlaygroundWagonDistanceFactor for their
        // width and take the video depth offset times itemsCount, with no extra offset subtracted.
        var offset = ((skeleton.FindSlot(controller._rearConnection).Bone.WorldX - skeleton.FindSlot(controller._frontConnection).Bone.WorldX) / controller.SpinePlaygroundWagonDistanceFactor);

        position += offset;
        circleController.Init(controller.LocomotiveRadius, new Vector2(0, 0), controller.WagonInitialAngle - position, 360, false, controller.VideoWagonDepthOffset * itemsCount);
        SceneManager.RegisterLifeCycleListener(wagon, wagonController);

        return wagon;
    }

    public static GameObject CreateParty(SkinnableLocomotiveController controller, int itemsCount, ref float position)
    {
        var wagon = Object.Instantiate(controller._partyPrefab);
        var circleController = wagon.GetComponent<CircleController>();
        WorldManager.LastLocomotiveCircleController = circleController;

        wagon.transform.SetParentAndCopyTransform(controller.transform);

        var wagonController = wagon.GetComponent<WagonController>();
        wagonController.WagonId = wagon.gameObject.name;
        wagonController.UrlScheme = string.Empty;
        wagonController.SceneCategory = SceneData.SceneCategory.NONE;
        wagonController.OnClickAction = () =>
        {
            // The URL is built only after the camera zoom-in finishes, inside its completion
            // callback, and the open_app request goes to UrlSchemeManager rather than through the
            // wagon's UrlScheme, which stays empty.
            WorldCameraController.Instance.StartCoroutine(WorldCameraController.Instance.PlayCameraZoomIn(() =>
            {
                // The app details are read from the party prefab's component, not from this
                // instance, and appended as bundle_id, app_id, app_url and store_id query
                // parameters in that order.
                var partyController = controller._partyPrefab.GetComponent<SkinnableTalviRixWagonController>();
                string urlScheme = "?bundle_id=" + partyController.BundleId;
                urlScheme += "&app_id=" + partyController.ApplicationId;
                urlScheme += "&app_url=" + partyController.ApplicationUrlScheme;
                urlScheme += "&store_id=" + partyController.StoreId;

				UrlSchemeManager.Instance.GetUrlSchemeCallback("bravavo://open_app" + urlScheme);
            }));
        };

        var skinnableWagonController = wagon.GetComponent<SkinnableWagonController>();

        controller.InitNeighbourWagons(skinnableWagonController, 0);

        var skeleton = skinnableWagonController.SkeletonAnimation.skeleton;
        var offset = ((skeleton.FindSlot(controller._rearConnection).Bone.WorldX -
            skeleton.FindSlot(controller._frontConnection).Bone.WorldX) / controller.SpinePlaygroundWagonDistanceFactor);

        position += offset;
        circleController.Init(controller.LocomotiveRadius, new Vector2(0, 0), controller.WagonInitialAngle - position, 360, false, controller.VideoWagonDepthOffset * itemsCount);
        SceneManager.RegisterLifeCycleListener(wagon, wagonController);

        return wagon;
    }

    public static GameObject CreateStories(SkinnableLocomotiveController controller, int itemsCount, ref float position)
    {
        var wagon = Object.Instantiate(controller._storiesPrefab);
        var circleController = wagon.GetComponent<CircleController>();
        // Like the lullaby and party wagons, stories always replaces the last circle controller
        // whatever its place in the sequence.
        WorldManager.LastLocomotiveCircleController = circleController;

        wagon.transform.SetParentAndCopyTransform(controller.transform);

        var wagonController = wagon.GetComponent<WagonController>();
        wagonController.WagonId = wagon.gameObject.name;
        wagonController.UrlScheme = string.Empty;
        wagonController.SceneCategory = SceneData.SceneCategory.NONE;
        wagonController.OnClickAction = () =>
        {
            // Same flow as the party wagon, reading the stories prefab's
            // SkinnableTalviRixWagonController.
            WorldCameraController.Instance.StartCoroutine(WorldCameraController.Instance.PlayCameraZoomIn(() =>
            {
                var storiesController = controller._storiesPrefab.GetComponent<SkinnableTalviRixWagonController>();
                string urlScheme = "?bundle_id=" + storiesController.BundleId;
                urlScheme += "&app_id=" + storiesController.ApplicationId;
                urlScheme += "&app_url=" + storiesController.ApplicationUrlScheme;
                urlScheme += "&store_id=" + storiesController.StoreId;

                UrlSchemeManager.Instance.GetUrlSchemeCallback("bravavo://open_app" + urlScheme);
            }));
        };

        var skinnableWagonController = wagon.GetComponent<SkinnableWagonController>();

        controller.InitNeighbourWagons(skinnableWagonController, 0);

        var skeleton = skinnableWagonController.SkeletonAnimation.skeleton;
        var offset = ((skeleton.FindSlot(controller._rearConnection).Bone.WorldX -
            skeleton.FindSlot(controller._frontConnection).Bone.WorldX) / controller.SpinePlaygroundWagonDistanceFactor);

        position += offset;
        circleController.Init(controller.LocomotiveRadius, new Vector2(0, 0), controller.WagonInitialAngle - position, 360, false, controller.VideoWagonDepthOffset * itemsCount);
        SceneManager.RegisterLifeCycleListener(wagon, wagonController);

        return wagon;
    }

    /// <summary>
    /// position is taken by value here, so adding RearOffSet only affects the rear's own angle and
    /// is not returned to the caller; the rear gets no WagonController or neighbour links.
    /// </summary>
    public static GameObject CreateRear(SkinnableLocomotiveController controller, float position, int itemsCount)
    {
        var wagon = Object.Instantiate(controller._rearPrefab);
        var circleController = wagon.GetComponent<CircleController>();
        
        WorldManager.LastLocomotiveCircleController = circleController;

        wagon.transform.SetParentAndCopyTransform(controller.transform);

        position += controller.RearOffSet;
        // Example: position 120 with RearOffSet 10 places the rear at WagonInitialAngle - 130.
        circleController.Init(controller.LocomotiveRadius, Vector2.zero, controller.WagonInitialAngle - position, 360, false, controller.VideoWagonDepthOffset * itemsCount);
        return wagon;
    }
}
