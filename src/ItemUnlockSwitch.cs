/*
 * A pickup that unlocks the magnet switch ability on the touching player's PlayerMag, hides Image
 * and plays AudioClip at the item's position. Respawn shows Image again through the listener that
 * ItemBase.Start registers.
 */
using UnityEngine;

/// <summary>
/// 永久解锁电磁开关能力的物品
/// </summary>
public class ItemUnlockSwitch : ItemBase
{
    public GameObject Image;
    public AudioClip AudioClip;

    public override void Effect(GameObject player)
    {
        Debug.Log("111");
        PlayerMag playerMag = player.GetComponent<PlayerMag>();
        if (playerMag != null)
        {
            playerMag.UnlockSwitchAbility();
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
