using UnityEngine;

namespace MobileFPS
{
    /// <summary>
    /// This class plays the footstep audio clips depending on the surface's type.
    /// e.g Wooden floors sound different than metal floors...
    /// </summary>
    public class FootstepsPlayer : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("What method to use when selecting the audio clips, for example the clips will be selected randomly if the \"Random\" method is selected.")]
        private FootstepsPlayMethod playMethod;

        [Header("Clips")]
        [SerializeField]
        [Tooltip("This is a list will all the footstep audio clips.")]
        private AudioClip[] footstepClips;
        [SerializeField]
        [Tooltip("The audio clip played when jumping.")]
        private AudioClip jumpClip;
        [SerializeField]
        [Tooltip("The audio clip played when landing.")]
        private AudioClip landClip;

        [Header("External References")]
        [SerializeField]
        [Tooltip("This component contains the current player velocity, used for calculating when to play the footstep clips.")]
        private MovementInputOutput movementIO;
        [SerializeField]
        [Tooltip("An audio source that should be placed where the left foot would be.")]
        private AudioSource leftFootAudio;
        [SerializeField]
        [Tooltip("An audio source that should be placed where the right foot would be.")]
        private AudioSource rightFootAudio;

        private Foot lastGroundedFoot;
        private float distanceAccumulated;
        private float lastLandingTime;
        private int lastPlayedClip;

        [Header("Distance Between Steps")]
        [SerializeField]
        [Tooltip("The distance between steps when crouching.")]
        private float crouchStepDistance = 1f;
        [SerializeField]
        [Tooltip("The distance between steps when walking.")]
        private float walkStepDistance = 1.8f;
        [SerializeField]
        [Tooltip("The distance between steps when sprinting.")]
        private float sprintStepDistance = 1.7f;
        [Header("Volume")]
        [SerializeField]
        [Tooltip("Footstep volume when crouching.")]
        private float crouchPlayVolume = 0.2f;
        [SerializeField]
        [Tooltip("Footstep volume when walking.")]
        private float walkPlayVolume = 0.35f;
        [SerializeField]
        [Tooltip("Footstep volume when sprinting.")]
        private float sprintPlayVolume = 0.7f;
        [SerializeField]
        [Tooltip("Jump clip volume.")]
        private float jumpVolume = 0.7f;
        [SerializeField]
        [Tooltip("Land clip volume.")]
        private float landVolume = 0.7f;
        [Header("Other")]
        [SerializeField]
        [Tooltip("Threeshold for landing speed, useful for playing the landing clip only when landing hard.")]
        private float minLandSpeed = 1f;
        [SerializeField]
        [Tooltip("Useful for avoiding playing multiple clips at once.")]
        private float minTimeBetweenLandings = 1f;

        /// <summary>
        /// Handlers are added in Start, so movementIO must be assigned in the inspector before
        /// play.
        /// </summary>
        private void Start()
        {
            movementIO.onJump += () =>
            {
                leftFootAudio.PlayOneShot(jumpClip, jumpVolume);
            };

            movementIO.onLand += () =>
            {
                // Both a speed threshold and a cooldown must pass, so soft or repeated landings in
                // quick succession stay silent.
                if (movementIO.currentVelocity.magnitude > minLandSpeed && Time.time > lastLandingTime + minTimeBetweenLandings)
                {
                    leftFootAudio.PlayOneShot(landClip, landVolume);
                    lastLandingTime = Time.time;
                    // Resetting the distance stops a footstep from playing right on top of the
                    // landing clip.
                    distanceAccumulated = 0f;
                }
            };
        }

        /// <summary>
        /// Distance is gathered only while grounded, and it is kept across airborne frames.
        /// </summary>
        private void FixedUpdate()
        {
            if (!movementIO.isGrounded)
                return;

            // At 3.5 units per second and a 0.02 s step, this adds 0.07 per tick, so a 1.8 walk
            // step plays about every 26 ticks.
            distanceAccumulated += movementIO.currentVelocity.magnitude * Time.fixedDeltaTime;
            float stepDistance = GetCurrentStepDistance();

            if (distanceAccumulated > stepDistance)
            {
                //If distance accumulated is greater than the current step distance
                //         Then
                //            Play the current footstep clip and reset distance accumulated.
                PlayFootstep();
                // Resetting to zero drops the overshoot, so the cadence drifts slightly long.
                distanceAccumulated = 0f;
            }
        }

        /// <summary>
        /// footstepClips must not be empty, or the index below is out of range.
        /// </summary>
        private void PlayFootstep()
        {
            //If Play method is Random
            //    Then
            //         Set the last played clip to a random clip in the list.
            if (playMethod == FootstepsPlayMethod.Random)
            {
                lastPlayedClip = Random.Range(0, footstepClips.Length);
            }
            //Otherwise if Play method is RandomExcludeLast
            //         Then
            //             Swap the first clip in the footstep clips list with the last played clip.
            //             Set the last play clip to a random clip in the list, keep in mind that this will never
            //             be the first clip because of the random's minimum range. 
            else if (playMethod == FootstepsPlayMethod.RandomExcludeLast)
            {
                // The previous clip is moved to slot 0, and slot 0 can never be picked, so the
                // same clip never plays twice in a row. This needs at least two clips.
                var temp = footstepClips[0];
                footstepClips[0] = footstepClips[lastPlayedClip];
                footstepClips[lastPlayedClip] = temp;

                lastPlayedClip = Random.Range(1, footstepClips.Length);
            }
            //Otherwise if Play method is Sequential
            //         Then 
            //             Increment the index of last played clip.
            else if (playMethod == FootstepsPlayMethod.Sequential)
            {
                // Mathf.Repeat wraps the index: with 4 clips, index 3 becomes 0.
                lastPlayedClip = (int)Mathf.Repeat(lastPlayedClip + 1, footstepClips.Length);
            }

            AudioSource currentFoot = null;

            //if lastgroundedfoot is left
            //     Then
            //         Set currentfoot to right footstep audio source.
            currentFoot = lastGroundedFoot == Foot.Left ? rightFootAudio : leftFootAudio;
            //Otherwise set it to left footstep audio source.

            //Alternate the last grounded foot between left and right.
            lastGroundedFoot = lastGroundedFoot == Foot.Left ? Foot.Right : Foot.Left;

            float currentVolume = GetCurrentTargetVolume();

            currentFoot.PlayOneShot(footstepClips[lastPlayedClip], currentVolume);
        }

        /// <summary>
        /// Crouch is checked first, so it wins over sprint when both flags are set.
        /// </summary>
        private float GetCurrentStepDistance()
        {
            //Declare holder variable, set it to walk step distance.
            float stepDist = walkStepDistance;

            //If player character is crouched
            //    Then
            //        Set holder to crouch step distance.
            //Otherwise if player character is sprinting.
            //    Then
            //         Set holder to sprint step distance.
            if (movementIO.isCrouched)
                stepDist = crouchStepDistance;
            else if (movementIO.isSprinting)
                stepDist = sprintStepDistance;

            //Return holder variable.
            return stepDist;
        }

        private float GetCurrentTargetVolume()
        {
            //Declare holder variable, set it to walk play volume.
            float volume = walkPlayVolume;

            //If player character is crouched
            //    Then
            //        Set holder to crouch footstep volume.
            //Otherwise if player character is sprinting.
            //    Then
            //         Set holder to sprint footstep volume.
            if (movementIO.isCrouched)
                volume = crouchPlayVolume;
            else if (movementIO.isSprinting)
                volume = sprintPlayVolume;

            //Return holder variable.
            return volume;
        }
    }
}
