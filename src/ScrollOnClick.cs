/*
 * Scrolls the assigned scroll view up or down by a fixed amount when asked.
 */
using UnityEngine;

public class ScrollOnClick : MonoBehaviour {

	public UIScrollView scroller;
	public float amount = .3f;

	public void ScrollUp () {
		scroller.Scroll (amount);
	}

	public void ScrollDown () {
		scroller.Scroll (-amount);
	}
}
