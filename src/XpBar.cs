/*
 * Floating XP bar over a character or a pet. Setup fills the labels and records an offset of the
 * model height plus 0.2. Every Update moves the bar that far above the model and 25 units along
 * -z. The front and middle sprites are sized as fractions of the front sprite's original width.
 */
using UnityEngine;

public class XpBar : MonoBehaviour, BarInterface
{
	private const float offsetY = 0.2f;

	private const float offsetZ = 25f;

	public PackedSprite backSprite;

	public PackedSprite middleSprite;

	public PackedSprite frontSprite;

	public SpriteText xpAwardedLabel;

	public SpriteText levelLabel;

	private float barWidth;

	private float barHeight;

	private CharController charController;

	private Pet pet;

	/// <summary>
	/// The model's height plus offsetY, set in either Setup.
	/// </summary>
	private float offsetYPlusHeight;

	private void Awake()
	{
		barWidth = frontSprite.width;
		barHeight = frontSprite.height;
		SetFrontPercentage(1f);
		SetMiddlePercentage(1f);
	}

	public void Setup(CharController cc, int xpAwarded)
	{
		charController = cc;
		offsetYPlusHeight = charController.height + 0.2f;
		xpAwardedLabel.Text = xpAwarded + " XP";
		levelLabel.Text = charController.status.level.ToString();
		SetPosition();
	}

	public void Setup(Pet pt, int xpAwarded)
	{
		pet = pt;
		offsetYPlusHeight = pet.Height + 0.2f;
		xpAwardedLabel.Text = xpAwarded + " XP";
		levelLabel.Text = pet.Level.ToString();
		SetPosition();
	}

	public void Update()
	{
		SetPosition();
	}

	/// <summary>
	/// If both a character and a pet are set, the pet's position wins because it is applied second.
	/// </summary>
	public void SetPosition()
	{
		if (charController != null)
		{
			Vector3 modelPosition = charController.GetModelPosition();
			base.transform.position = new Vector3(modelPosition.x, modelPosition.y + offsetYPlusHeight, modelPosition.z - 25f);
		}
		if (pet != null)
		{
			Vector3 position = pet.ModelContainer.transform.position;
			base.transform.position = new Vector3(position.x, position.y + offsetYPlusHeight, position.z - 25f);
		}
	}

	public void SetFrontPercentage(float percentage)
	{
		// The fraction is clamped to 0..1. With barWidth 2, 0.4 gives 0.8 and 1.5 gives 2.
		frontSprite.SetSize(barWidth * Mathf.Clamp01(percentage), barHeight);
	}

	public void SetMiddlePercentage(float percentage)
	{
		middleSprite.SetSize(barWidth * Mathf.Clamp01(percentage), barHeight);
	}

	public void UpdateTargetBar(float newValue)
	{
		SetMiddlePercentage(newValue);
	}

	/// <summary>
	/// Updates the level label together with the front fill.
	/// </summary>
	public void UpdateCurrentBar(float newValue, int level)
	{
		levelLabel.Text = level.ToString();
		SetFrontPercentage(newValue);
	}

	public void LevelUp()
	{
	}
}
