/*
 * When the player touches the checkpoint, it moves the player's respawn point to checkPoint's
 * position and plays saveClip, louder through the camera or at its own position. Image is hidden
 * and the BoxCollider2D disabled only when a clip is set, and then it cannot fire again. Respawn
 * leaves it untouched.
 */
using UnityEngine;

public class CheckPoint : ItemBase
{
    public Transform checkPoint;
    public AudioClip saveClip;
    public GameObject Image;

    public override void Effect(GameObject player)
    {
        PlayerLifeAndReset playerLifeAndReset = player.GetComponent<PlayerLifeAndReset>();
        if (playerLifeAndReset != null)
        {
            playerLifeAndReset.SetCheckpoint(checkPoint.position);
            
            // Play save sound at camera position so it's audible regardless of sprite's audio source settings
            if (saveClip != null)
            {
                if (Camera.main != null)
                {
                    AudioSource.PlayClipAtPoint(saveClip, Camera.main.transform.position);
                }
                else
                {
                    // Without a main camera, the clip plays at the checkpoint's position with
                    // volume 5.
                    AudioSource.PlayClipAtPoint(saveClip, transform.position, 5f);
                }
                if (Image != null)
                {
                    Image.SetActive(false);
                    GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Left empty, so a used checkpoint stays used after the player dies.
    /// </summary>
    public override void OnPlayerRespawn()
    {
    }
}
