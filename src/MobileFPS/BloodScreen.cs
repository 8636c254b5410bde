using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MobileFPS
{
    /// <summary>
    /// This class provides blood effect on the player's screen.
    /// </summary>
    public class BloodScreen : PlayerEventsReceiver
    {
        [SerializeField]
        [Tooltip("This is the image that will be shown as blood.")]
        private Image bloodImage;

        private bool dead;

        [SerializeField]
        [Tooltip("The alpha value of the blood image when the player dies.")]
        [Range(0, 1)]

        private float deathBloodAlpha = 0.7f;

        [SerializeField]
        [Tooltip("How long will take for the blood to go away when player lands hard.")]
        private float hardLandFadeTime = 0.5f;

        [SerializeField]
        [Tooltip("The alpha value for the blood image when player lands hard.")]
        private float hardLandAlpha = 0.3f;

        private void Start()
        {
            playerEvents.OnDeath += HandleDeath;
            playerEvents.OnRespawn += HandleRespawn;
            playerEvents.OnHealthChanged += HandleHealthChange;
        }

        /// <summary>
        /// Each call restarts from startAlpha, and overlapping fades all write the same image.
        /// </summary>
        private IEnumerator FadeBloodScreen(float startAlpha, float endAlpha, float smoothTime)
        {
            //Set the color of the blood image to be white, with the start alpha value.
            bloodImage.color = new Color(1, 1, 1, startAlpha);
            bloodImage.gameObject.SetActive(true);

            //While the difference between the alpha of the blood image, and the end alpha value is greater than 0.01
            //and the player is not dead
            //        Then
            //             Create a color using the alpha value of the image and interpolate it using SmoothDamp().
            //               SmoothDamp.
            //                         ...........interpolate from the startAlpha to the end value using (smoothTime).
            //
            float currentVelocity = 0f;

            // The loop stops within 0.01 of the target or on death, so the death overlay is not
            // faded away.
            while (Mathf.Abs(bloodImage.color.a - endAlpha) > 0.01f && !dead)
            {
                Color curr = new Color(1, 1, 1,
                Mathf.SmoothDamp(bloodImage.color.a, endAlpha, ref currentVelocity, smoothTime));

                bloodImage.color = curr;
                yield return null;
            }

            // The image stays visible after death so the death alpha persists until respawn.
            if (!dead)
                bloodImage.gameObject.SetActive(false);
        }

        private void HandleDeath()
        {
            //Show the blood image
            bloodImage.gameObject.SetActive(true);

            //Change the alpha of the blood image to the death alpha value.
            Color c = Color.white;
            c.a = deathBloodAlpha;
            bloodImage.color = c;

            dead = true;
        }

        private void HandleRespawn()
        {
            //Set the color to be invisible, and deactivate the game object.
            Color c = Color.white;
            c.a = 0;
            bloodImage.color = c;
            bloodImage.gameObject.SetActive(false);

            dead = false;
        }

        private void HandleHealthChange(float healthDelta, float currentHealth, HealthChangeType type)
        {
            // This uses the same threshold as the pain sound in PlayerHealth, so only hits of more
            // than 10 points flash.
            if (healthDelta < -10)
            {
                StartCoroutine(FadeBloodScreen(hardLandAlpha, 0, hardLandFadeTime));
            }
        }
    }
}
