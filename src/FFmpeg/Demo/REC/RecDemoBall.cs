/*
 * On every collision, the ball plays its hit sound at the chosen volume and is pushed upward.
 */
using UnityEngine;

namespace FFmpeg.Demo.REC
{
    public class RecDemoBall : MonoBehaviour
    {
        public AudioClip ballHitSound;
        public AudioSource source;
        public Rigidbody body;

        [Range(0f, 1f)]
        public float voice = 0.5f;

        void OnCollisionEnter(Collision collision)
        {
            source.PlayOneShot(ballHitSound, voice);
            // Impulse mode changes velocity at once, by 10 divided by the body's mass.
            body.AddForce(Vector3.up * 10, ForceMode.Impulse);
        }
    }
}
