/*
 * Deals melee damage when this trigger touches another collider, but only while the parent
 * character's animator is playing a configured damaging clip inside that clip's damage window.
 * OnTriggerEnter rejects colliders with no IDamageable and colliders whose Target is in the same
 * group as this character. It then reads layer 0 of the animator, preferring the next state during
 * a transition. The damage amount is drawn from a range that must first be supplied through
 * SetDamageRange.
 */
using UnityEngine;
namespace MobileFPS
{
    public class Damager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The trigger used for collision detection.")]
        private Collider damageTrigger;
        [SerializeField]
        [Tooltip("The 'Animator' component attached to the parent character.")]
        private Animator targetAnimator;
        [SerializeField]
        [Tooltip("The 'Target' component attached to the parent character.")]
        private Target thisTarget;
        [SerializeField]
        [Tooltip("Animation clips that have to do damage(eg. punch clips).")]
        private ClipDamageRange[] clipsThatDoDamage;
        /// <summary>
        /// Min and max damage (x, y), set only through SetDamageRange; until then it is (0, 0), so
        /// hits do zero damage.
        /// </summary>
        private Vector2 damageRange;
        void OnTriggerEnter(Collider other)
        {
            var iDamageable = other.GetComponent<IDamageable>();
            var target = other.GetComponent<Target>();
            if (iDamageable == null)
                return;
            // A collider with no Target component can still be damaged; only matching groups are
            // skipped.
            if (target && target.group == thisTarget.group)
                return;
            bool isInTransition = targetAnimator.IsInTransition(0);
            AnimatorStateInfo stateInfo;
            AnimatorClipInfo clipInfo;
            // During a blend the next state is read, so a punch that is just starting already
            // counts.
            if (isInTransition)
            {
                stateInfo = targetAnimator.GetNextAnimatorStateInfo(0);
                clipInfo = targetAnimator.GetNextAnimatorClipInfo(0)[0];
            }
            else
            {
                stateInfo = targetAnimator.GetCurrentAnimatorStateInfo(0);
                clipInfo = targetAnimator.GetCurrentAnimatorClipInfo(0)[0];
            }
            for (int i = 0; i < clipsThatDoDamage.Length; i++)
            {
                if (clipsThatDoDamage[i].targetClip == clipInfo.clip)
                {
                    var dmgRange = clipsThatDoDamage[i].damageRange;
                    // The window is half-open in normalized clip time. For example, with min 0.3
                    // and max 0.6, a normalizedTime of 0.45 deals damage but 0.6 does not.
                    if (stateInfo.normalizedTime >= dmgRange.min && stateInfo.normalizedTime < dmgRange.max)
                        iDamageable.ReceiveDamage(Random.Range(damageRange.x, damageRange.y));
                }
            }
        }
        public void SetDamageRange(Vector2 damageRange)
        {
            this.damageRange = damageRange;
        }
        public Collider GetDamageTrigger()
        {
            return damageTrigger;
        }
    }
}
