/*
 * Adds nothing to Sound; only the inherited Enable muting applies.
 */
using UnityEngine;

public class SoundEnvirenment2 : Sound {
}
