// Stand-in for the engine's UI components: they hold their values; nothing is drawn.
using System.Linq;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		/// <summary>The alpha the last CrossFadeAlpha aimed at (applied at once).</summary>
		[System.NonSerialized] public float crossFadeAlpha = 1;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => crossFadeAlpha = alpha;
	}

	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }
	public class RawImage : Graphic { }

	public class Selectable : Behaviour { public bool interactable = true; }
	public class Button : Selectable { }
	public class Slider : Selectable { public float value; }

	public class Toggle : Selectable
	{
		public bool isOn;
		public ToggleGroup group;
	}

	public class ToggleGroup : Behaviour
	{
		public void SetAllTogglesOff()
		{
			foreach (var t in Engine.AllObjects.SelectMany(o => o.GetComponents<Toggle>()).Where(t => t.group == this)) t.isOn = false;
		}
	}
}
