/*
 * Pulses the object's uniform scale between MinimumSize and MaximumSize at AnimateSpeed units per
 * second while OpenState is true, turning around at each bound. Only the x component is read, so y
 * and z are overwritten with it on the first frame.
 */
using UnityEngine;

public class ScaleAnimate : MonoBehaviour
{
    public bool OpenState = true;
    public float MinimumSize = 0.8f;
    public float MaximumSize = 1.2f;
    public float AnimateSpeed = 0.2f;

    private bool _direct_flag = true;

    void Update()
    {
        if (OpenState)
        {
            Vector3 local = transform.localScale;
            float times = AnimateSpeed * Time.deltaTime;
            if (_direct_flag)//放大
            {
                float size_new = local.x + times;
                transform.localScale = new Vector3(size_new, size_new, size_new);
                // Clamping to the bound before flipping direction keeps a large frame step from
                // overshooting, e.g. x 1.19 plus 0.05 becomes 1.2 rather than 1.24.
                if (transform.localScale.x > MaximumSize)
                {
                    transform.localScale = new Vector3(MaximumSize, MaximumSize, MaximumSize);
                    _direct_flag = false;
                }
            }
            else
            {
                float size_new = local.x - times;
                transform.localScale = new Vector3(size_new, size_new, size_new);
                if (transform.localScale.x < MinimumSize)
                {
                    transform.localScale = new Vector3(MinimumSize, MinimumSize, MinimumSize);
                    _direct_flag = true;
                }
            }
        }
    }
}
