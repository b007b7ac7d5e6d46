/*
 * A serializable UnityEvent carrying one int, so Inspector fields can hold it.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityIntEvent : UnityEvent<int> { }
