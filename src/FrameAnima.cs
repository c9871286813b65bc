/*
 * Plays a sprite sequence on an Image, advancing one frame each time more than FrameTime seconds
 * pass while the image is active. When randomShow is set, the image is hidden on Awake and shown
 * again after a random delay from randomTime. It then loops a random number of times from
 * randomShow before hiding again, with Hide and Show scheduling each other through Invoke.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameAnima : MonoBehaviour
{
	public bool LoopFlag;
	public float FrameTime;

	public Image ShowImage;
	public Sprite[] ShowSprites;

	private int show_index;
	private float now_time;

    public void Show()
    {
        ShowImage.gameObject.SetActive(true);
        now_time = 0;
        show_index = 0;
        dicShowNumber = 0;
        HandleImage(false);
    }

    public void Hide()
    {
        ShowImage.gameObject.SetActive(false);
        if (randomShow.Length > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so both the delay and the
            // loop count fall in [first, second).
            int time = Random.Range(randomTime[0], randomTime[1]);
            showNumber = Random.Range(randomShow[0], randomShow[1]);
            Invoke("Show", time);
        }
    }

	void Awake()
	{
		if (randomShow.Length > 0)
		{
			Hide();
		}
	}

	private int dicShowNumber = 0;
	private int showNumber = 0;
	public int[] randomTime;
	public int[] randomShow;
	void Update ()
    {
		if(ShowImage.gameObject.activeSelf)
        {
			now_time += Time.deltaTime;
			if(now_time > FrameTime)
            {
				now_time = 0;
				HandleImage(true);
			}
		}
	}

	void HandleImage(bool next)
    {
		if(next)
        {
			show_index ++;
		}

		if(show_index >= ShowSprites.Length)
        {
			if(LoopFlag)
            {
				show_index = 0;
                dicShowNumber += 1;
                if (randomShow.Length > 0)
                {
                    // dicShowNumber counts completed passes, so hiding once it exceeds showNumber
                    // plays showNumber plus one full passes.
                    if (dicShowNumber > showNumber)
                    {
                        Hide();
                    }
                }
			}
		}

		// Reached only past the last frame when LoopFlag is off, so a non-looping run hides itself
		// after its final frame.
		if(show_index >= ShowSprites.Length)
        {
			Hide();
			return;
		}

		ShowImage.sprite = ShowSprites[show_index];
	}
}
