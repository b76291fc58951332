/*
 * Drives one stacked tile sprite in a Unity scene. Setup styles the tile from a StyleHolder and
 * positions it by its index in a stack of count tiles. Tiles further back are placed higher, drawn
 * smaller and darker, and sorted behind. Each LateUpdate glides the tile toward TargetY and eases
 * scale and brightness toward their targets, until a sort or wrong animation hands control to the
 * Animator.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
	public SpriteRenderer		ImageRenderer;
	public SpriteRenderer		BonusRenderer;
	public SpriteRenderer		OutlineRenderer;
	public GameObject			Cube;
	public Animator				TileAnimator;
	public Color				TileColor;

	public enum Type
	{
		A,
		B,
		C,
		D
	}
	public enum Bonus
	{
		None,
		Bomb,
		Match,
		Time
	}
	public Type					TileType;
	public Bonus				TileBonus;

	private const float			Speed = 15f;

	private StyleHolder			_styleHolder;

	public float				TargetBrightness = 1f;
	public float				TargetScale = 1f;
	/// <summary>
	/// Used as an off switch: LateUpdate does nothing while this stays at -999. SetPosition sets a
	/// real value, and the sort animations set it back to -999 so the Animator owns the transform.
	/// </summary>
	public float				TargetY = -999f;

	private float				_brightness = 1f;
	private float				_scale = 1f;

	public void				Awake()
	{
		//cross references
		Cube = UIExt.FindObjectWithTag(transform, "Cube");

		ImageRenderer = UIExt.FindObjectWithTag(transform, "CubeImage").GetComponent<SpriteRenderer>();
		BonusRenderer = UIExt.FindObjectWithTag(transform, "CubeBonus").GetComponent<SpriteRenderer>();
		OutlineRenderer = UIExt.FindObjectWithTag(transform, "CubeOutline").GetComponent<SpriteRenderer>();
		TileAnimator = GetComponentInChildren<Animator>();

		_styleHolder = FindObjectOfType<StyleHolder>();

		TargetBrightness = 1f;
		TargetScale = 1f;
		TargetY = -999f;
	}

	private void		LateUpdate()
	{
		if (TargetY > -999f)
		{
			float spd = Speed * Time.deltaTime;

			transform.localPosition = Vector2.MoveTowards(transform.localPosition, new Vector2(transform.localPosition.x, TargetY), spd);

			//scale
			float spdScale = 3f * Time.deltaTime;

			// Moves by at most 3 units per second and snaps to the target once within one step, so
			// it never overshoots.
			if (Mathf.Abs(TargetScale - _scale) >= spdScale)
				_scale += spdScale * (TargetScale > _scale ? 1f : -1f);
			else
				_scale += TargetScale - _scale;

			// Adds a slight pulse of ±0.005 at 5 radians per second on top of the eased scale.
			float lifting = Mathf.Cos(Time.timeSinceLevelLoad * 5f) * 0.005f;
			Cube.transform.localScale = new Vector3(_scale + lifting, _scale + lifting, _scale + lifting);
			
			//brightness
			float spdBright = 3f * Time.deltaTime;

			if (Mathf.Abs(TargetBrightness - _brightness) >= spdBright)
				_brightness += spdBright * (TargetBrightness > _brightness ? 1f : -1f);
			else
				_brightness += TargetBrightness - _brightness;
			
			UIExt.SetBrightness(BonusRenderer, _brightness);
			ImageRenderer.color = UIExt.ChangeBrightness(TileColor, _brightness);
		}
	}

	public void				AnimateSortLeft()
	{
		TargetY = -999f;

		OutlineRenderer.enabled = false;
		TileAnimator.enabled = true;
		TileAnimator.SetTrigger("SortLeft");
	}

	public void				AnimateSortRight()
	{
		TargetY = -999f;

		OutlineRenderer.enabled = false;
		TileAnimator.enabled = true;
		TileAnimator.SetTrigger("SortRight");
	}

	public void				AnimateWrong()
	{
		// Sets TileColor as well as the renderer, because LateUpdate rebuilds the image colour
		// from TileColor every frame.
		TileColor = Color.grey;
		ImageRenderer.color = Color.grey;
		OutlineRenderer.enabled = false;
		TileAnimator.enabled = true;
		TileAnimator.SetTrigger("Wrong");
	}

	public void				DisplayOutline()
	{
		OutlineRenderer.enabled = true;
	}

	/// <summary>
	/// ApplyStyle must run first, because ScaleBrightness derives the image colour from the
	/// TileColor it sets.
	/// </summary>
	public void				Setup(int position, int count, Type type, Bonus bonus)
	{
		ApplyStyle(type, bonus);
		ScaleBrightness(position, count);
		ScaleSize(position, count);
		SetPosition(position, count);
	}

	private void			SetPosition(int position, int count)
	{
		if (position == 0)
		{
			transform.localPosition = new Vector3(0, 0, position);

			DisplayOutline();
		}
		else
			transform.localPosition = new Vector3(0, 1.7f + 0.9f * position, position);

		TargetY = transform.localPosition.y;

		// Each tile takes three consecutive orders, with outline below image below bonus, and
		// front tiles get higher orders. For example, with count 5, position 0 gets 63/64/65 and
		// position 1 gets 60/61/62.
		OutlineRenderer.sortingOrder = 50 + (count - position) * 3 - 2;
		ImageRenderer.sortingOrder = 50 + (count - position) * 3 - 1;
		BonusRenderer.sortingOrder = 50 + (count - position) * 3;
	}

	public void				ApplyStyle(Type type, Bonus bonus)
	{
		TileType = type;
		TileBonus = bonus;

		TileStyle tileStyle = _styleHolder.GetTileStyle(type);
		
		ImageRenderer.color = tileStyle.TileColor;
		TileColor = tileStyle.TileColor;

		if (TileBonus == Bonus.None)
		{
			ImageRenderer.sprite = tileStyle.TileSprite;
			BonusRenderer.enabled = false;
		}
		else
		{
			ImageRenderer.sprite = tileStyle.TileBonus;
			BonusRenderer.sprite = _styleHolder.GetBonusStyle(bonus).BonusSprite;
			BonusRenderer.enabled = true;
		}
	}

	private void			ScaleSize(int i, int count)
	{
		float scale = 1f;

		if (i != 0f)
		{
			// The front tile keeps 1. For example, count 4 and i 2 give coef 0.5 and scale 0.4.
			float coef = 1f - i / (count * 1f);
			scale = 0.1f + 0.6f * coef;
		}

		TargetScale = scale;
		// Sets the current value too, so the tile appears at its new size immediately instead of
		// easing into it.
		_scale = scale;

		Cube.transform.localScale = new Vector3(scale, scale, scale);
	}

	private void			ScaleBrightness(int i, int count)
	{
		float scale = 1f;

		if (i != 0f)
		{
			float coef = 1f - i / (count * 1f);
			// Squaring darkens rear tiles faster. For example, count 4 and i 2 give 0.25, so
			// brightness is 0.225.
			coef *= coef;

			scale = 0.1f + 0.5f * coef;
		}

		TargetBrightness = scale;
		_brightness = scale;

		UIExt.SetBrightness(BonusRenderer, scale);
		ImageRenderer.color = UIExt.ChangeBrightness(TileColor, scale);
	}

	public void				Desactive(float time)
	{
		// Invoke by name calls the parameterless overload after time seconds.
		Invoke("Desactive", time);
	}

	public void				Desactive()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Turns the Animator off and restores the cube's local transform that its animations may have
	/// changed.
	/// </summary>
	public void				Reset()
	{
		TileAnimator.enabled = false;
		OutlineRenderer.enabled = false;
		ImageRenderer.enabled = true;

		Cube.transform.localScale = new Vector3(1f, 1f, 1f);
		Cube.transform.localPosition = new Vector3(0f, 0f, 0f);
		Cube.transform.localRotation = Quaternion.identity;
	}
}
