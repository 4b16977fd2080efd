/*
 * Base contract for restore flows: callers ask IsValid, then call Restore.
 */
namespace Syvelix.BravaVo
{
    public abstract class RestoreController
    {
        public abstract bool IsValid();

        public abstract void Restore();
    }
}
