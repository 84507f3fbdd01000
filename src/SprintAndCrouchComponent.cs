/*
 * Handles the player's movement modes each physics step: Shift sprints while grounded with stamina
 * left and no rest period running, C crouches and puts the torch away, and Q toggles the torch at
 * most once per second. Crouching inside any StealthElement trigger sets isHidden, which NewWander
 * reads along with sneaking and torchOut. Two repeating invokes every 0.2 s raise or drain
 * stamina, and the StaminaCur setter slides the bar along x to match.
 */
using UnityEngine;
using System.Collections;

public class SprintAndCrouchComponent : MonoBehaviour
{
    public float walkSpeed = 7;
    /// <summary>
    /// These feed CharacterMotor's maxForwardSpeed; crouch speed wins over sprint because the C
    /// check runs after the Shift check.
    /// </summary>
    public float crchSpeed = 1;
    public float runSpeed = 20;

    public RectTransform StaminaTransform;
    float cachedY;
    float minXValue;
    float maxXValue;

    float currentXValue;

    public GameObject StealthDim;
    public GameObject Torch;

    public float staminaMax = 100;
    /// <summary>
    /// Writes to the field skip the bar update; the StaminaCur property is what keeps the bar in
    /// step.
    /// </summary>
    public float staminaCur = 100;
    public float StaminaCur
    {
        get
        {
            return staminaCur;
        }
        set
        {
            staminaCur = value;
            HandleStaminaBar();
        }
    }

    public float staminaTicRegen = 3;
    public float staminaTicDegen = 5;

    public bool sprinting;
    public bool rest;
    public bool sneaking;

    public bool torchOut;

    /// <summary>
    /// A count, not a flag, so leaving one of two overlapping stealth zones does not end hiding.
    /// </summary>
    public int hidden;
    public bool isHidden;

    bool torchTimeout;

    CharacterMotor chMotor;
    Transform tr;

    float dist;

    // Use this for initialization
    void Start()
    {
        chMotor = GetComponent<CharacterMotor>();
        tr = transform;
        CharacterController c = GetComponent<CharacterController>();
        // Half the controller height, used to shift the position as the scale changes.
        dist = c.height / 2;

        // Full stamina maps to the bar's starting x and empty to that x minus the bar's rect
        // width.
        cachedY = StaminaTransform.position.y;
        maxXValue = StaminaTransform.position.x;
        minXValue = StaminaTransform.position.x - StaminaTransform.rect.width;

        StealthDim.SetActive(false);
        // At 0.2 s per tick, draining 5 empties 100 stamina in 4 s of sprinting, and regaining 3
        // refills 0 to 100 in 34 ticks, about 6.8 s.
        InvokeRepeating("StaminaRegen", 0f, 0.2f);
        InvokeRepeating("StaminaDegen", 0f, 0.2f);

        Torch.SetActive(false);
    }

    void FixedUpdate()
    {
        float yValue = 1.0f;
        float speed = walkSpeed;

        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if (chMotor.grounded && staminaCur > 0 && !rest)
            {
                speed = runSpeed;
                sprinting = true;
            }
            else
            {
                sprinting = false;
            }
        }
        else
        {
            sprinting = false;
        }

        if (Input.GetKey(KeyCode.C))
        {
            // Half-height target for crouching; the Lerp below eases the scale toward it.
            yValue = 0.5f;
            speed = crchSpeed;
            sneaking = true;
            StealthDim.SetActive(true);

            // Crouching puts the torch away, so a sneaking player also counts as torch-off for
            // NewWander's range halving.
            Torch.SetActive(false);
            torchOut = false;
        }
        else
        {
            sneaking = false;
            StealthDim.SetActive(false);
        }

        // torchTimeout blocks repeats for 1 s after a toggle, so holding Q does not flip the torch
        // every physics step.
        if (Input.GetKey(KeyCode.Q) && !torchTimeout)
        {
            Torch.SetActive(!torchOut);
            torchOut = !torchOut;
            StartCoroutine(TorchTimeout());
        }

        if (sneaking && hidden >= 1)
        {
            isHidden = true;
        }
        else
        {
            isHidden = false;
        }

        chMotor.movement.maxForwardSpeed = speed;

        float oldHeight = tr.localScale.y;

        Vector3 localScale = tr.localScale;
        Vector3 position = tr.position;

        // Each step closes 5 times deltaTime of the gap, about 10 percent at a 0.02 s step.
        localScale.y = Mathf.Lerp(tr.localScale.y, yValue, 5 * Time.deltaTime);
        tr.localScale = localScale;

        // Moves the body by half the height times the scale change: with dist 1, scale going from
        // 1 to 0.9 lowers it by 0.1.
        position.y += dist * (tr.localScale.y - oldHeight);
        tr.position = position;

    }

    void StaminaRegen()
    {
        if (!sprinting || sneaking)
        {
            if (staminaCur != staminaMax)
            {
                StaminaCur += staminaTicRegen;
                // Overshoot is clamped, so 99 plus 3 settles at 100.
                if (StaminaCur >= staminaMax)
                {
                    StaminaCur = staminaMax;
                }
            }
        }
    }

    void StaminaDegen()
    {
        if (sprinting && staminaCur > 0 && !sneaking)
        {
            StaminaCur -= staminaTicDegen;
        }

        // Once empty, rest blocks sprinting until RestPeriod clears it 1.5 s later.
        if (StaminaCur <= 0)
        {
            StaminaCur = 0;
            rest = true;
            StartCoroutine(RestPeriod());
        }
    }

    IEnumerator RestPeriod()
    {
        yield return new WaitForSeconds(1.5f);
        rest = false;
    }

    IEnumerator TorchTimeout()
    {
        torchTimeout = true;
        yield return new WaitForSeconds(1f);
        torchTimeout = false;
    }

    void HandleStaminaBar()
    {
        // With minX 100 and maxX 300, stamina 50 of 100 maps to (50 - 0) * 200 / 100 + 100 = 200.
        currentXValue = Map(staminaCur, 0, staminaMax, minXValue, maxXValue);
        StaminaTransform.position = new Vector3(currentXValue, cachedY);
    }

    /// <summary>
    /// Linear rescale from one range to another; in_min and in_max must differ.
    /// </summary>
    public float Map(float x, float in_min, float in_max, float out_min, float out_max)
    {
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }
}
