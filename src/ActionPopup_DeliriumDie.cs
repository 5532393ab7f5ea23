/*
 * Shows the Delirium Die popup: a die model that spins while the player decides whether to pay for
 * a roll, then spins up, slows and settles on the pose for the rolled result before showing its
 * text. DisplayDecision, DisplayResults and ForceResultsEnd each stop running coroutines and reset
 * the shared state: m_dieMode, the stored result, the rotate speed and the rotation axis. Update
 * reads that state every frame. During a roll, StartResults drives the speed and switches to mode
 * 2. Update then starts RotateToTarget once the speed falls back to the slow value. RotateRotator
 * keeps changing the spin axis the whole time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ActionPopup_DeliriumDie : PopupBase
{
	[SerializeField]
	private AscensionAudioHandlerIngame m_audioHandler;
	[SerializeField]
	private Transform m_deliriumDie;
	[SerializeField]
	private float m_slowRotateSpeed;
	[SerializeField]
	private float m_fastRotateSpeed;
	[SerializeField]
	private float m_accelerationTime;
	[SerializeField]
	private float m_slowDownTime;
	[SerializeField]
	private float m_holdTimeMin = 1.0f;
	[SerializeField]
	private float m_holdTimeMax = 2.0f;

	[SerializeField]
	private TextMeshProUGUI m_titleText;
	[SerializeField]
	private TextMeshProUGUI m_infoText;
	[SerializeField]
	private GameObject m_buttonCancel;
	[SerializeField]
	private GameObject m_buttonConfirm;
	[SerializeField]
	private GameObject m_buttonClose;

	[SerializeField]
	private Vector3[] m_finishPositions;
	[SerializeField, TextArea(3, 5)]
	private string[] m_resultsStrings;
	/// <summary>
	/// Stage read by Update: 0 and 1 spin freely, 2 spins until the slow speed is reached, and 3
	/// (or any other value) leaves the die alone.
	/// </summary>
	private int m_dieMode;
	/// <summary>
	/// Result index counted from 1, and -1 when there is none; it indexes m_finishPositions and
	/// m_resultsStrings minus one, so result 1 uses element 0.
	/// </summary>
	private int m_storedResults = -1;

	[SerializeField] private float m_currentRotateSpeed;

	/// <summary>
	/// Spin axis passed to Transform.Rotate, which RotateRotator eases toward new random values.
	/// </summary>
	private Vector3 m_randomRotateVec = Vector3.up;

	/// <summary>
	/// Returned by BlockGameUpdate. Every Display and ForceResultsEnd call sets it back to true.
	/// </summary>
	private bool m_bBlockUpdates = true;

	public override void DismissPopup()
	{
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	public override bool BlockGameUpdate()
	{
		return m_bBlockUpdates;
	}

	public void Close()
	{
		m_PopupManager.SetPopup(EPopups.NONE);
	}

	public void SetNonBlockingMode()
	{
		m_bBlockUpdates = false;
	}

	public void DisplayDecision()
	{
		// Stopping coroutines first keeps an earlier roll's StartResults or RotateToTarget from
		// changing the mode or writing result text over this prompt.
		StopAllCoroutines();

		m_bBlockUpdates = true;
		m_dieMode = 0;
		m_storedResults = -1;
		m_currentRotateSpeed = m_slowRotateSpeed;

		// The Euler angles of a random rotation serve as a random spin axis.
		m_randomRotateVec = Random.rotationUniform.eulerAngles;

		if (m_deliriumDie != null)
		{
			m_deliriumDie.localRotation = Random.rotationUniform;
		}

		m_buttonCancel.SetActive(true);
		m_buttonConfirm.SetActive(true);
		m_buttonClose.SetActive(false);

		m_titleText.text = "Delirium Die";
		m_infoText.text = "Are you sure you want to spend 5 Insight to roll the Delirium Die?";

		StartCoroutine(RotateRotator());
	}

	public void DisplayResults(int resultIndex)
	{
		StopAllCoroutines();


		m_bBlockUpdates = true;
		m_dieMode = 1;
		m_storedResults = resultIndex;
		// Starting from zero lets StartResults ramp the speed up from rest.
		m_currentRotateSpeed = 0.0f;

		m_randomRotateVec = Random.rotationUniform.eulerAngles;

		if (m_deliriumDie != null)
		{
			m_deliriumDie.localRotation = Random.rotationUniform;
		}

		m_buttonCancel.SetActive(false);
		m_buttonConfirm.SetActive(false);
		m_buttonClose.SetActive(false);

		m_titleText.text = string.Empty;
		m_infoText.text = string.Empty;

		if (m_audioHandler != null)
		{
			m_audioHandler.PlayDeliriumDieAudio(0);
		}

		StartCoroutine(RotateRotator());
		// Both run together: RotateRotator changes the axis and StartResults changes the speed,
		// and Update applies both each frame.
		StartCoroutine(StartResults());
	}

	public void ForceResultsEnd(int resultIndex)
	{
		StopAllCoroutines();

		m_bBlockUpdates = true;
		// Mode 3 stops Update from rotating the die, so the snapped pose below stays as set.
		m_dieMode = 3;
		m_storedResults = resultIndex;
		m_currentRotateSpeed = 0.0f;

		if (m_deliriumDie != null)
		{
			m_deliriumDie.localRotation = Quaternion.Euler(m_finishPositions[m_storedResults - 1]);
		}

		m_buttonCancel.SetActive(false);
		m_buttonConfirm.SetActive(false);
		m_buttonClose.SetActive(true);

		if (m_audioHandler != null)
		{
			m_audioHandler.PlayDeliriumDieAudio(m_storedResults);
		}

		m_titleText.text = "Roll Results:";
		m_infoText.text = m_resultsStrings[m_storedResults - 1];
	}

	public void OnConfirmButtonPress()
	{
		// The game must process the roll's result event, which a blocking popup holds back.
		SetNonBlockingMode();
		AscensionLib.SelectOption(SelectionHint.PAY_FOR_DELIRIUM_DIE);
	}

	public void OnCancelButtonPress()
	{
		Close();
	}

	public void OnCloseButtonPress()
	{
		Close();
	}

	private void Update()
	{
		if (m_deliriumDie == null)
		{
			return;
		}

		switch (m_dieMode)
		{
			case 0:
			case 1:

				// The speed is in degrees per second: at 90 and 60 fps, the die turns 1.5 degrees
				// per frame.
				m_deliriumDie.Rotate(m_randomRotateVec, Time.deltaTime * m_currentRotateSpeed);
				break;
			case 2:
				if (m_currentRotateSpeed > m_slowRotateSpeed)
				{
					m_deliriumDie.Rotate(m_randomRotateVec, Time.deltaTime * m_currentRotateSpeed);
				}
				else
				{
					// The mode changes before the coroutine starts, so the next frame does not
					// start a second RotateToTarget.
					m_dieMode = 3;
					StartCoroutine(RotateToTarget(m_finishPositions[m_storedResults - 1]));
				}
				break;
			default:
				break;
		}
	}

	private IEnumerator RotateRotator()
	{
		if (m_deliriumDie == null)
		{
			yield break;
		}

		while (true)
		{
			// Each cycle waits a random hold time, then lerps the axis to a new random one over a
			// second random duration.
			float holdTime = Random.Range(m_holdTimeMin, m_holdTimeMax);
			yield return new WaitForSeconds(holdTime);

			Vector3 randVec = Random.rotationUniform.eulerAngles;

			holdTime = Random.Range(m_holdTimeMin, m_holdTimeMax);

			float previousTime = Time.time;
			float currentAnimTime = 0.0f;
			Vector3 startVec = m_randomRotateVec;

			while (currentAnimTime <= holdTime)
			{
				// Elapsed time comes from Time.time differences between frames.
				currentAnimTime += Time.time - previousTime;
				previousTime = Time.time;

				m_randomRotateVec = Vector3.Lerp(startVec, randVec, currentAnimTime / holdTime);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	private IEnumerator StartResults()
	{
		if (m_deliriumDie == null)
		{
			yield break;
		}

		float previousTime = Time.time;
		float currentAnimTime = 0.0f;

		while (m_currentRotateSpeed < m_fastRotateSpeed)
		{
			currentAnimTime += Time.time - previousTime;
			previousTime = Time.time;

			if (currentAnimTime < m_accelerationTime)
			{
				// With an acceleration time of 2 and a fast speed of 720, the speed is 180 after
				// 0.5 seconds.
				m_currentRotateSpeed = Mathf.Lerp(0.0f, m_fastRotateSpeed, currentAnimTime / m_accelerationTime);
			}
			else
			{
				m_currentRotateSpeed = m_fastRotateSpeed;
			}

			yield return new WaitForEndOfFrame();
		}

		float holdTime = Random.Range(m_holdTimeMin, m_holdTimeMax);
		yield return new WaitForSeconds(holdTime);

		// Mode 2 tells Update to keep spinning only while the speed is above the slow value, then
		// settle the die.
		m_dieMode = 2;

		previousTime = Time.time;
		currentAnimTime = 0.0f;

		// The exact comparison ends because the else branch assigns m_slowRotateSpeed exactly.
		while (m_currentRotateSpeed != m_slowRotateSpeed)
		{
			currentAnimTime += Time.time - previousTime;
			previousTime = Time.time;

			if (currentAnimTime < m_slowDownTime)
			{
				m_currentRotateSpeed = Mathf.Lerp(m_fastRotateSpeed, m_slowRotateSpeed, currentAnimTime / m_slowDownTime);
			}
			else
			{
				m_currentRotateSpeed = m_slowRotateSpeed;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator RotateToTarget(Vector3 targetRotate)
	{
		if (m_deliriumDie == null)
		{
			yield break;
		}

		Quaternion final = Quaternion.Euler(targetRotate);

		Vector3 startVec = m_deliriumDie.localRotation.eulerAngles;

		float previousTime = Time.time;
		float currentAnimTime = 0.0f;

		while (m_deliriumDie.localRotation != final)
		{
			currentAnimTime += Time.time - previousTime;
			previousTime = Time.time;

			// Euler angles are lerped from start to target over a fixed one second, then snapped
			// to the final quaternion.
			m_deliriumDie.localRotation = Quaternion.Euler(Vector3.Lerp(startVec, targetRotate, currentAnimTime / 1.0f));

			if (currentAnimTime > 1.0f)
			{
				m_deliriumDie.localRotation = final;
				break;
			}

			yield return new WaitForEndOfFrame();
		}

		// Result buttons, audio and text appear only after the die has settled.
		m_buttonCancel.SetActive(false);
		m_buttonConfirm.SetActive(false);
		m_buttonClose.SetActive(true);

		if (m_audioHandler != null)
		{
			m_audioHandler.PlayDeliriumDieAudio(m_storedResults);
		}

		m_titleText.text = "Roll Results:";
		m_infoText.text = m_resultsStrings[m_storedResults - 1];
	}
}
