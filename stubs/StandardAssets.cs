// Stand-in for Unity's Standard Assets character scripts: empty, as nothing calls a member of them.
using UnityEngine;

public class FPSInputController : MonoBehaviour { }
public class MouseLook : MonoBehaviour { }
public class CharacterMotor : MonoBehaviour { }
