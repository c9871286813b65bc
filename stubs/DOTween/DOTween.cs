// Stand-in for DOTween's DG.Tweening.DOTween: the global control of running tweens.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Stops every tween with this id without completing it; returns how many were stopped.
        /// </summary>
        public static int Kill(object id)
        {
            return Tweener.Kill(id);
        }
    }
}
