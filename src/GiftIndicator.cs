/*
 * Each frame, shows or hides all child mesh renderers depending on whether the guild cache has
 * gifts, and writes the gift count, capped at 99, to an optional label.
 */
using UnityEngine;

public class GiftIndicator : MonoBehaviour
{
    public SpriteText _countLabel = null;
	private MeshRenderer[] renders;

    private void Awake()
    {
        renders = GetComponentsInChildren<MeshRenderer>();
    }

	private void Update()
    {
		foreach (MeshRenderer r in renders)
		{
            r.enabled = CacheGuild.HasGifts();
		}

        if (CacheGuild.HasGifts() && _countLabel != null)
        {
            _countLabel.Text = Mathf.Clamp(CacheGuild.VaultGifts.Length, 0, 99).ToString();
        }
	}
}
