/*
 * Keeps a player's upper and middle detection points aligned with the CharacterController height.
 * Each frame it compares the height with last frame's value and moves both point sets vertically
 * by the difference, so crouching or standing shifts them by the same amount.
 */
using UnityEngine;
namespace MobileFPS
{
    public class DetectionPoints : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("CharacterController component attached to the player.")]
        private CharacterController controller;
        [SerializeField]
        [Tooltip("Points like shoulders, neck and head should be in here.")]
        private Transform[] upperPoints;
        [SerializeField]
        [Tooltip("Points like stomach and hips should be in here")]
        private Transform[] middlePoints;
        private float lastControllerHeight;
        void Start()
        {
            lastControllerHeight = controller.height;
        }
        void Update()
        {
            if (lastControllerHeight != controller.height)
            {
                //We need the upper points to move up or down equal to the difference of the current and last heights
                TranslatePoints(upperPoints, Vector3.up * (controller.height - lastControllerHeight));
                // Middle points get the same delta. For example, a height change from 2 to 1.2
                // moves every upper and middle point down by 0.8.
                TranslatePoints(middlePoints, Vector3.up * (controller.height - lastControllerHeight));
            }
            // This is stored every frame, so each delta is measured against the previous frame and
            // shifts do not add up twice.
            lastControllerHeight = controller.height;
        }
        private void TranslatePoints(Transform[] points, Vector3 translation)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i].position += translation;
            }
        }
    }
}
