/*
 * A pickup that unlocks the slow ability on the touching player's PlayerMag, hides Image and plays
 * AudioClip at the item's position. Respawn shows Image again, and ItemBase.Start registers the
 * respawn listener.
 */
using UnityEngine;

/// <summary>
/// 解锁慢动作能力的物品
/// </summary>
public class ItemUnlock : ItemBase
{
    public AudioClip AudioClip;
    public GameObject Image;

    public override void Effect(GameObject player)
    {
        PlayerMag playerMag = player.GetComponent<PlayerMag>();
        if (playerMag != null)
        {
            playerMag.UnlockSlowAbility();
            Image.SetActive(false);
            if (AudioClip != null)
            {
                AudioSource.PlayClipAtPoint(AudioClip, transform.position);
            }
        }
    }

    public override void OnPlayerRespawn()
    {
        Image.SetActive(true);
    }
}
