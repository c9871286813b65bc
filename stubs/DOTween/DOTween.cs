// Stand-in for DOTween's DG.Tweening.DOTween: the global control of running tweens.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Stops every tween with this target or id without completing it.
        /// </summary>
        public static void Kill(object targetOrId)
        {
            Tweener.Kill(targetOrId);
        }
    }
}
