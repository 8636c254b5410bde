using UnityEngine;
using System.Collections;


namespace MobileFPS
{
    /// <summary>
    /// This class provides the player character movement, including sprinting, crouching, and falling.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class PlayerMovement : MovementInputOutput
    {
        [SerializeField]
        private MovementSettings movement;
        [SerializeField]
        private SprintSettings sprinting;
        [SerializeField]
        private CrouchSettings crouching;
        [SerializeField]
        private JumpSettings jumping;
        [SerializeField]
        private FallSettings falling;
        [SerializeField]
        private PhysicsSettings physics;
        [SerializeField]
        private AimSettings aiming;
        [SerializeField]
        private OtherSettings other;

        private Transform thisTransform;
        private CharacterController controller;

        private Vector3 currentDirection;
        private Vector3 targetDirection;
        private Vector3 slidingVelocity;
        private Vector3 airControlVelocity;
        private Vector3 groundNormal;
        private Vector3 yVelocity;

        private float nextTimeSprintRecovers;
        private float nextTimeCanCrouch;
        private float remainedSprint;
        private float groundSlope;
        private float uncrouchedHeight;
        private float currentSpeed;
        private float targetSpeed;
        private bool groundedLastTick;

        private void Awake()
        {
            thisTransform = transform;
            controller = GetComponent<CharacterController>();
            uncrouchedHeight = controller.height;
            remainedSprint = sprinting.duration;
        }

        private void Update()
        {
            isGrounded = controller.isGrounded;

            // The landing edge is found by comparing with last frame, so OnLand fires once per
            // touchdown.
            if (!previouslyGrounded && isGrounded)
            {
                isJumping = false;
                OnLand();
                // Halving the speed on landing cuts the horizontal momentum carried out of a jump.
                currentSpeed /= 2f;
            }

            previouslyGrounded = isGrounded;
        }

        /// <summary>
        /// Input must be processed first, so the target speed and direction are current.
        /// currentVelocity is read before the move, so it is last tick's velocity.
        /// </summary>
        private void FixedUpdate()
        {
            HandleUserInput();
            currentVelocity = controller.velocity;

            var velocity = currentDirection * currentSpeed;
            //Set the velocity variable to the current direction multiplied by the current speed.

            if (isGrounded)
                UpdateOnGroundMovement(ref velocity);
            //If player character is grounded.
            //    Then
            //       Update ground movement by passing by reference the velocity vector variable;

            UpdateCrouch();
            // Jump runs after crouch and before air movement. While grounded, air movement leaves
            // yVelocity unchanged, so the jump impulse survives to the Move call.
            UpdateJump();
            UpdateInAirMovement();

            // All velocity parts are summed into one Move call per physics tick.
            controller.Move((velocity + yVelocity + slidingVelocity + airControlVelocity) * Time.fixedDeltaTime);
        }

        private void OnControllerColliderHit(ControllerColliderHit hitInfo)
        {
            //If hit info successfully hit a rigidbody for example a Ragdoll
            //     Then
            //         Add a force to the hit rigidbody at that location.

            if (hitInfo.rigidbody)
                hitInfo.rigidbody.AddForceAtPosition(hitInfo.moveDirection * physics.pushForce * Time.deltaTime, hitInfo.point);
        }

        private void UpdateOnGroundMovement(ref Vector3 velocity)
        {
            //Declare local variable to hold the accelaration or the deceleration
            //If move input has any value greater than 0
            //    Then
            //        Set accelaration variable to movements settings acceleration.
            //Otherwise
            //    Set the accelaration variable to the deceleration defined by the on ground movement settings.
            float lerpSpeed = movementInput.sqrMagnitude > 0 ? movement.acceleration : movement.deceleration;

            //Set the current  speed by interpolating the current speed towards the target speed using the selected lerp speed
            currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, Time.fixedDeltaTime * lerpSpeed);

            //Set the interpolated current direction
            currentDirection = Vector3.Lerp(currentDirection, targetDirection, (1 / movement.inertiaFactor) * Time.fixedDeltaTime);

            //Project the new direction onto the ground so we can follow the terrains height.
            groundNormal = SphereCast(CastDirection.Below, (uncrouchedHeight / 2f)).normal;
            currentDirection = Vector3.ProjectOnPlane(currentDirection, groundNormal);

            //Set the final velocity vector variable, to the redefined current direction multiplied by the current speed.
            velocity = currentDirection * currentSpeed;

            //Set the y velocity to be the stick to the ground rate, this will keep the player sticking to the ground
            //even when the controller reports the player as not grounded.
            yVelocity = other.stickToGroundRate * Vector3.down;
        }

        private void UpdateInAirMovement()
        {
            //If the player is not grounded then we need to calculate the in air movement
            //    Then:
            //      If the current y velocity is greater than the maximum fall speed.
            //            Then
            //                Decrement the value of the current y veocity variable by the gravity force in one second.
            //      If the player is not grounded and the previous frame the player was grounded.
            //            Then
            //                Reset the y velocity variable back to 0.
            //      Calculate the player aircontrol velocity, which takes account the player input vector, and the air control setting, which modifies how
            //      effective the player wilkl be.
            //

            if (!isGrounded)
            {
                // Gravity stops adding once the fall speed reaches maxFallSpeed. The last step can
                // overshoot it by one gravity tick.
                if (yVelocity.y > -falling.maxFallSpeed)
                {
                    yVelocity.y -= falling.gravity * Time.fixedDeltaTime;
                }

                // On the first airborne tick, the stick-to-ground speed is cleared so walking off
                // a ledge starts the fall from zero. 'previouslyGrounded' is already updated each
                // frame, so the last physics tick's value is used; a jump keeps its impulse.
                if (groundedLastTick && !isJumping)
                {
                    yVelocity.y = 0;
                }

                airControlVelocity = (movementInput.sqrMagnitude > 0) ? targetDirection * falling.airControl : Vector3.zero;
            }
            else
                airControlVelocity = Vector3.zero;

            groundedLastTick = isGrounded;
        }

        private void UpdateJump()
        {
            //If the player is grounded then we need calculate the if the player can jump.
            //    Then:
            //            If the player trys to jump and is grounded.
            //               Then
            //                      If the player is crouched.
            //                            Then
            //                                Cast a sphere from above, to check if there is anything on top of the player, the option of crouching from a jump is only available
            //                                if there is the correct spacing.
            //                                If the sphere cast hits a collider
            //                                  Then return without jumping.
            //                             Finally, set is jumping to true, and trigger the on jump method, then set the y velocity to be the square of 2 * gravity * jump Height.
            //                              and toggle the players crouchstate after is jumping.
            //

            if (isGrounded && tryJump)
            {
                if (isCrouched)
                {
                    //If sphere cast info hits a collider
                    //     Then
                    //         Return
                    if (SphereCast(CastDirection.Above, (uncrouchedHeight / 2f)).collider) return;
                }

                isJumping = true;
                OnJump();

                // v = sqrt(2gh). With gravity 20 and height 1, v is about 6.32 units per second.
                yVelocity = Mathf.Sqrt(2 * falling.gravity * jumping.jumpHeight) * Vector3.up;
                // forceCrouch skips the canCrouch check, so the stand-up always happens on a jump.
                ToggleCrouch(false, true);
            }
        }

        private void UpdateCrouch()
        {
            //If player is trying to crouch
            //     Then
            //         If the player is not already crouched
            //            Then
            //                Toggle the crouch
            //         If the player is already crouched
            //            Then
            //                If there is space above the player, so they can stand
            //                    Then
            //                        Toggle the crouch.
            if (tryCrouch)
            {
                if (!isCrouched)
                    ToggleCrouch(true, false);
                else
                {
                    // Standing up is refused while something is overhead.
                    if (!SphereCast(CastDirection.Above, (uncrouchedHeight / 2f)).collider)
                        ToggleCrouch(false, false);
                }
            }
        }

        private void HandleUserInput()
        {
            //Limit the input vector magnitude.
            movementInput = Vector3.ClampMagnitude(movementInput, 1);

            //Determine where to move the player --> If the input vector is greater than 0,
            //meaning that the player char is receveing an input, then set the target direction to be the transformed direction
            //of the local transform We use this because the movement is happening in world space
            //and not in the local space of the character. If we use (0, 0, 1), the player will move in
            //local forward direction, and it will not take account checking for player orientation.
            //If else, the target direction will be set to the character velocity normalized.
            targetDirection = movementInput.sqrMagnitude > 0 ? thisTransform.TransformDirection(movementInput) : (currentVelocity).normalized;

            isWalking = false;
            HandleSprintInput();

            if (tryCrouch)
            {
                //Determine if we can crouch by checking if the player has released the crouch
                //button.
                canCrouch = !previouslyTriedCrouching;
            }

            targetSpeed = movement.forwardSpeed;
            // Later checks override earlier ones: backward beats strafe, and strafe beats forward.
            if (Mathf.Abs(movementInput.x) > 0) targetSpeed = movement.strafeSpeed;
            if (movementInput.z < 0) targetSpeed = movement.backSpeed;

            if (trySprint && movementInput.z > 0)
            {
                //If sprint button is held and the player moves forward then
                //        Then
                //            Deplete the remaining sprint according to how long the player holds the sprint button.
                //            Multiply the target speed with the sprint movement multiplier.
                remainedSprint = Mathf.Clamp(remainedSprint - Time.deltaTime, 0, sprinting.duration);
                targetSpeed *= sprinting.moveSpeedMultiplier;

                if (remainedSprint == 0)
                {
                    // Once sprint is empty, recovery waits recoverDelay seconds.
                    nextTimeSprintRecovers = Time.time + sprinting.recoverDelay;
                    isSprinting = false;
                }
                else isSprinting = true;
            }
            else
            {
                //Otherwise
                //   Then
                //       Is sprinting is false.
                isSprinting = false;

                if (isGrounded)
                {
                    if (movementInput.sqrMagnitude > .1f)
                    {
                        isWalking = true;
                    }
                }
            }

            if (isCrouched)
            {
                targetSpeed *= crouching.moveSpeedMultiplier;
            }

            // With no input the target is zero, overriding every multiplier above.
            if (movementInput.sqrMagnitude == 0)
            {
                targetSpeed = 0;
            }

            previouslyTriedCrouching = tryCrouch;
        }

        private void HandleSprintInput()
        {
            //If rete remained sprint is less than or equal to 0 OR the player is not grounded OR the player is crouched OR the direction checldmagnitude is 0
            //    Then
            //             Set try sprint to false because the character can't sprint perform a sprint.
            if (remainedSprint <= 0 || !isGrounded || isCrouched || movementInput.sqrMagnitude == 0) trySprint = false;

            // Recovery is blocked while sprinting, jumping, or still inside the delay after
            // running dry.
            if (Time.time > nextTimeSprintRecovers && remainedSprint != sprinting.duration
                && !trySprint && !isJumping)
            {
                // The setting is the time a full refill takes. With 12 s duration and stand speed
                // 4, each second adds 3, so a full refill takes 4 s.
                float recoverSpeed = (Time.deltaTime * sprinting.duration) /
                (movementInput.sqrMagnitude == 0 ? sprinting.standRecoverSpeed : sprinting.walkRecoverSpeed);

                remainedSprint = Mathf.Clamp(remainedSprint + recoverSpeed, 0, sprinting.duration);
            }
        }

        private void ToggleCrouch(bool crouch, bool forceCrouch)
        {
            // If we reach that point and the player is not able to crouch just return but if we are forcing the
            // charcontroller to crouch, we should skip the can crouch check.
            if (!canCrouch && !forceCrouch) return;

            // Set the player isCrouched to crouch
            isCrouched = crouch;

            // Stopping the coroutines keeps two resize runs from fighting over the height. This
            // stops every coroutine on this component.
            StopAllCoroutines();
            // try to scale the character capsule 
            StartCoroutine(ScaleCapsule(isCrouched ? crouching.crouchedHeight : uncrouchedHeight));
        }

        private IEnumerator ScaleCapsule(float targetHeight)
        {
            //Cache the crouch transition speed into a separate variable.
            float crouchSpeed = crouching.crouchSpeed;

            // MoveTowards reaches the target exactly, so the exact-equality check ends the loop.
            while (controller.height != targetHeight)
            {
                //Interpolate the player character height over time.
                controller.height = Mathf.MoveTowards(controller.height, targetHeight, Time.deltaTime * crouchSpeed);
                // The center follows the height so the capsule bottom stays at the pivot.
                controller.center = Vector3.up * (controller.height / 2.0f);

                yield return null;
            }
        }

        /// <summary>
        /// The slope is computed but not used by the movement shown.
        /// </summary>
        private float GetGroundSlope()
        {
            float slope = 0;

            //Cast downwards to find the ground below the player.
            var hit = SphereCast(CastDirection.Below, (uncrouchedHeight / 2f));

            if (hit.collider)
            {
                //Get the angle between the world up (0, 1, 0) and the ground normal and assign
                //that value to slope, this should tell the angle of the ground.
                slope = Vector3.Angle(Vector3.up, hit.normal);
            }

            return slope;
        }

        private RaycastHit SphereCast(CastDirection castDir, float maxDistance)
        {
            // Create a new ray at the position of the player with a direction using the cast direction.
            Ray ray = new Ray(thisTransform.position + (Vector3.up * controller.height / 2f), Vector3.up * ((castDir == CastDirection.Above) ? 1f : -1f));

            // Hold the cast result.
            RaycastHit hit;

            // If nothing is hit, hit stays default and its collider is null, which callers test
            // for.
            Physics.SphereCast(ray, controller.radius, out hit, controller.height / 2f + maxDistance, other.groundLayers, QueryTriggerInteraction.Ignore);

            // Set the hit data.
            return hit;
        }
    }
}
