/*
 * Drives a die that shows either a 2D sprite face or a 3D model, with the mode chosen in Awake by
 * whether the 3D transform is assigned. While the inherited animation runs and face animation is
 * enabled, FixedUpdate either spins the 3D model about a random axis or swaps the 2D sprite to a
 * random face at a fixed interval. SetDisplayedFace changes faces in both modes: in 3D, index 0
 * starts a spin and other indices ease the model to a stored rotation through a coroutine. The
 * animation callbacks resize the die toward the destination locator's display scale, and OnEnable
 * and OnDisable hide and show an external button.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AscensionDeliriumDie : DragObject
{
    [Header("2D Die Fields")]
    [SerializeField] private Image m_DeliriumDieImage;
    /// <summary>
    /// Index 0 is shown from Awake but is never drawn by SetRandomDisplayedFace, which only picks
    /// from 1 to Length - 1.
    /// </summary>
    [SerializeField] private Sprite[] m_DeliriumDieFaces;
    [Header("3D Die Fields")]
    [SerializeField] private Transform m_DeliriumDie3D;
    [SerializeField] private Vector3[] m_DeliriumDie3DFinishPositions;
    [SerializeField] private float m_MaxRotateSpeed;
    [SerializeField] private float m_AccelerationTime;
    [SerializeField] private float m_FinishTime;
    [SerializeField] private float m_AnimateFaceTime = 0.2f;
    [Header("Common Fields")]
    [SerializeField] private bool m_bAnimateDisplayedFace = true;
    private int m_DeliriumDieInstanceID;
    /// <summary>
    /// Starts at -1 so the 2D early return for an unchanged index cannot skip the first sprite
    /// assignment.
    /// </summary>
    private int m_DisplayedFaceIndex = -1;
    private float m_DisplayedFaceTime; //when m_DisplayedFaceTime >= m_AnimateFaceTime, switch to different face and subtract from m_DisplayedFaceTime
    private bool m_bIs3D = false;
    private Quaternion[] m_FinishPositionsQuat = null;
    [SerializeField] private float m_CurrentRotateSpeed = 0;
    [SerializeField] private Vector3 m_RandomRotateVec = Vector3.up;
    private GameObject m_DisableDeliriumDieButton; // disable button while Dialog is open
    private System.Random m_Random = new System.Random();

    private void Awake()
    {
        AddOnBeginAnimationCallback(BeginAnimationCallback);
        AddOnEndAnimationCallback(EndAnimationCallback);

        m_bIs3D = m_DeliriumDie3D != null;

        // The Euler angles are converted once so SetDisplayedFace can index quaternions directly,
        // and the null check on the quaternion array prevents a second conversion.
        if(m_DeliriumDie3DFinishPositions != null && m_FinishPositionsQuat == null)
        {
            m_FinishPositionsQuat = new Quaternion[m_DeliriumDie3DFinishPositions.Length];
            for(int i = 0; i < m_FinishPositionsQuat.Length; i++)
            {
                m_FinishPositionsQuat[i] = Quaternion.Euler(m_DeliriumDie3DFinishPositions[i]);
            }
        }
   
        SetDisplayedFace(0);
        SetIsDraggable(false);
    }

    private void FixedUpdate()
    {
        if (IsAnimating() && m_bAnimateDisplayedFace)
        {
            if (m_bIs3D)
            {
                // rotate around vector
                if(m_CurrentRotateSpeed != 0)
                {
                    // In FixedUpdate, Time.deltaTime is the fixed step, so a speed of 360 with a
                    // 0.02 s step turns the model 7.2 degrees per step.
                    m_DeliriumDie3D.Rotate(m_RandomRotateVec, Time.deltaTime * m_CurrentRotateSpeed);
                }
            }
            else
            {
                // switch face
                m_DisplayedFaceTime += Time.deltaTime;

                if (m_DisplayedFaceTime >= m_AnimateFaceTime)
                {
                    // Subtracting keeps the overshoot, so a 0.2 interval with 0.02 steps swaps
                    // faces every 10 steps, with at most one swap per step.
                    m_DisplayedFaceTime -= m_AnimateFaceTime;
                    SetRandomDisplayedFace();
                }
            }
        }
        // else display last face
    }

    public void SetDelirumDieButton(GameObject button)
    {
        m_DisableDeliriumDieButton = button;
        if (m_DisableDeliriumDieButton != null)
        {
            // The button stays visible only while the die is inactive in the hierarchy, which
            // matches what OnEnable and OnDisable do later.
            m_DisableDeliriumDieButton.SetActive(!gameObject.activeInHierarchy);
        }
    }

    private void OnDisable()
    {
        // Button is re-enabled when die is dropped OnDisable
        if (m_DisableDeliriumDieButton != null)
        {
            m_DisableDeliriumDieButton.SetActive(true);
        }
    }

    private void OnEnable()
    {
        // Button is disabled when die is picked up OnEnable
        if (m_DisableDeliriumDieButton != null)
        {
            m_DisableDeliriumDieButton.SetActive(false);
        }
    }

    public int GetDeliriumDieInstanceID() { return m_DeliriumDieInstanceID; }

    public void SetDeliriumDieInstanceID(int instanceID) { m_DeliriumDieInstanceID = instanceID; }

    public void SetDisplayedFace(int faceIndex)
    {
        if (m_bIs3D)
        {
            if (m_DeliriumDie3D == null)
            {
                return;
            }

            if (faceIndex < 0 || faceIndex >= m_FinishPositionsQuat.Length)
            {
                faceIndex = 0;
            }

            // This stops any RotateToFace still running, so it cannot keep writing localRotation
            // after a new face is chosen.
            StopAllCoroutines();
            if (faceIndex == 0)
            {
                // animate die roll

                m_RandomRotateVec = UnityEngine.Random.rotationUniform.eulerAngles;
                m_DeliriumDie3D.localRotation = UnityEngine.Random.rotationUniform;
                m_CurrentRotateSpeed = m_MaxRotateSpeed;
            }
            else
            {
                // show face
                m_CurrentRotateSpeed = 0;
                StartCoroutine(RotateToFace(m_FinishPositionsQuat[faceIndex]));
            }
        }
        else // 2D
        {
            if (m_DeliriumDieImage == null || m_DeliriumDieFaces == null)
            {
                return;
            }

            if (faceIndex < 0 || faceIndex >= m_DeliriumDieFaces.Length)
            {
                faceIndex = 0;
            }

            // Only the 2D path skips repeated indices, while the 3D path restarts its spin or
            // rotation on every call.
            if (m_DisplayedFaceIndex == faceIndex)
            {
                return;
            }

            m_DeliriumDieImage.sprite = m_DeliriumDieFaces[faceIndex];
        }
        m_DisplayedFaceIndex = faceIndex;
    }

    public void SetRandomDisplayedFace()
    {
        if (m_bIs3D)
        {
            SetDisplayedFace(0);
            return;
        }

        if ((!m_bIs3D) && m_DeliriumDieFaces != null)
        {
            // Get Random Integer in [1, length - 1]
            int maxTotal = (m_DeliriumDieFaces.Length - 1);
            int result = m_Random.Next();
            // Next() is never negative, so with 7 sprites maxTotal is 6, the remainder falls in
            // 0..5, and the result falls in 1..6.
            result = (result % (maxTotal)) + 1;

            SetDisplayedFace(result);
        }
    }

    // start entering or exiting reveal zone
    private void BeginAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        AscensionAnimationLocator location = destinationLocator as AscensionAnimationLocator;
        if (location != null)
        {
            float Scale = location.GetCardDisplayScale();
            // Only positive scales resize the die; an unset scale keeps its size.
            if (Scale > 0)
            {
                if (transform.parent != null)
                {
                    // account for diff in parents when calculating target
                    float destParentScale = location.transform.lossyScale.x;
                    float srcParentScale = transform.parent.lossyScale.x;
                    // This corrects for different parent world x scales: a display scale of 1.5, a
                    // destination scale of 2 and a current parent scale of 1 give a target of 3.
                    SetTargetScale(Scale * (destParentScale / srcParentScale));
                }
                else
                {
                    SetTargetScale(Scale);
                }
                
            }
        }
    }

    // done entering or exiting reveal zone
    private void EndAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        AscensionAnimationLocator location = destinationLocator as AscensionAnimationLocator;
        if (location != null)
        {
            float scale = location.GetCardDisplayScale();
            if (scale > 0)
            {
                // Current and target are snapped to the raw display scale, without the parent
                // ratio, so no scale interpolation remains after arrival.
                SetCurrentScale(scale);
                SetTargetScale(scale);
            }
        }
    }
    #region Coroutines
    private IEnumerator AccelerateRotation()
    {
        if (m_DeliriumDie3D == null)
        {
            yield break;
        }

        float previousTime = Time.time;
        float currentAnimTime = 0f;
        while (m_CurrentRotateSpeed < m_MaxRotateSpeed)
        {
            currentAnimTime += Time.time - previousTime;
            previousTime = Time.time;

            if(currentAnimTime < m_AccelerationTime)
            {
                // The ramp is linear in elapsed Time.time, so with an acceleration time of 0.5 the
                // speed is half of maximum after 0.25 s.
                m_CurrentRotateSpeed = Mathf.Lerp(0, m_MaxRotateSpeed, currentAnimTime / m_AccelerationTime);
            }
            else
            {
                m_CurrentRotateSpeed = m_MaxRotateSpeed;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator RotateToFace(Quaternion final)
    {
        if ( m_DeliriumDie3D == null)
        {
            yield break;
        }

        Quaternion start = m_DeliriumDie3D.localRotation;
        float previousTime = Time.time;
        float currentAnimTime = 0f;
        while (m_DeliriumDie3D.localRotation != final)
        {
            currentAnimTime += Time.time - previousTime;
            previousTime = Time.time;
            
            // The start rotation is fixed and Quaternion.Lerp clamps t, so with a finish time of
            // 0.5 the model is halfway at 0.25 s and never passes the target.
            m_DeliriumDie3D.localRotation = Quaternion.Lerp(start, final, currentAnimTime / m_FinishTime); 
            
            if (currentAnimTime > m_FinishTime)
            {
                m_DeliriumDie3D.localRotation = final;
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    #endregion
}
