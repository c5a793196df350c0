// Stand-in for the grayscale camera image effect (outside code): a behaviour with nothing but enabled.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour {}
