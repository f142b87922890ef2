/*
 * Each time the object wakes, the placeholder Text's current string is sent to every listener of
 * the setter event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FFmpeg.Demo
{
    public class DefaultFieldInitializer : MonoBehaviour
    {
        [Serializable] public class SetEvent : UnityEvent<string> { }

        public Text placeholder;
        public SetEvent setter;

        /// <summary>
        /// Runs in Awake, so listeners get it before Start.
        /// </summary>
        public void Awake()
        {
            setter.Invoke(placeholder.text);
        }
    }
}
