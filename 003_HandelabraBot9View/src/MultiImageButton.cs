using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// ColorTint transitions tint every Graphic under targetGraphic instead of only the target.
/// </summary>
public class MultiImageButton : Button {
		
	//NOTE: Can't be count of all images, because there might be an image
	//from a child object colored differently
	Graphic[] m_target_graphics;

	//Only target image should have an empty m_target_graphics array
	//We expect at least one child image
	protected Graphic[] TargetGraphics
	{
		// The graphics are cached on first use, so graphics added or removed under the target
		// afterwards are ignored.
		get {
			if (m_target_graphics == null) {
				m_target_graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
			}
			return m_target_graphics;
		}
	}

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color color;
        switch (state)
        {
            case SelectionState.Normal:
                color = this.colors.normalColor;
                break;
            case SelectionState.Highlighted:
                color = this.colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                color = this.colors.pressedColor;
                break;
            case SelectionState.Disabled:
                color = this.colors.disabledColor;
                break;
            // Any state without a color here tints black.
            default:
                color = Color.black;
                break;
        }
        // Transitions on an inactive object are skipped entirely, including non-tint transitions.
        if (gameObject.activeInHierarchy)
        {
            switch (this.transition)
            {
                case Transition.ColorTint:
                    this.ColorTween(color * this.colors.colorMultiplier, instant);
                    break;
                default:
                    base.DoStateTransition(state, instant);
                    break;
            }
        }
    }
		
	private void ColorTween (Color targetColor, bool instant)
    {
		if (targetGraphic == null) {
			return;
		}
		foreach (Graphic target in TargetGraphics) {
			// The alpha flag is true, so the colors' alpha is faded as well.
			target.CrossFadeColor(targetColor, (!instant) ? this.colors.fadeDuration : 0.0f, true, true);
		}
	}
}
