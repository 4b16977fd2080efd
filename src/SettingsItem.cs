/*
 * Base for settings rows; rows whose ShouldAppear returns false are hidden at layout time.
 */
using Syvelix.BravaVo;

public class SettingsItem : FeatureBase
{
    public virtual bool ShouldAppear()
    {
        return true;
    }
}
