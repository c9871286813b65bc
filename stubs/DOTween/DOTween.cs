// Stand-in for DOTween's DG.Tweening.DOTween: the global control of running tweens.
namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Stops every tween with this id without completing it.
        /// </summary>
        public static void Kill(object id)
        {
            Tweener.Kill(id);
        }
    }
}
