// Stand-ins for the two Standard Assets scripts that src/ uses: MouseLook, whose switch src/ turns on and
// off, and CharacterMotor, whose grounded flag and top speed it reads and sets. The stand-in world is
// flat ground, so the motor is always grounded.
using UnityEngine;

public class MouseLook : MonoBehaviour { }

public class CharacterMotor : MonoBehaviour
{
    public bool grounded = true;
    public CharacterMotorMovement movement = new CharacterMotorMovement();
}

public class CharacterMotorMovement
{
    public float maxForwardSpeed;
}
