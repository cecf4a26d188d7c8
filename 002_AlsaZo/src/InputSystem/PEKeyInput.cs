using UnityEngine;
using System;
using System.Collections.Generic;

namespace AlsaZo.InputSystem
{
	/// <summary>
	/// AlsaZo input provider for key input.
	/// </summary>
	internal class PEKeyInput : I_KeyInput
	{
		/// <summary>
		/// All three thresholds are in milliseconds and are compared against elapsed wall-clock
		/// time from DateTime ticks, not frame time.
		/// </summary>
		public int threshold_single_click_time_milliseconds = 350;
		public int threshold_double_click_time_milliseconds = 350;
		public int threshold_long_held_time_milliseconds = 1000;

		// will store the buttons when the are registered
		internal List<ButtonInfo> m_ButtonInfo = new List<ButtonInfo>();
		/// <summary>
		/// Mirrors m_ButtonInfo by name. The map gives lookup and rejects duplicates, and the list
		/// gives the per-frame update order, so both must change together.
		/// </summary>
		internal Dictionary<string, ButtonInfo> m_ButtonMap = new Dictionary<string, ButtonInfo>();

		public PEKeyInput ()
		{

		}

		internal void Awake ()
		{
		}

		/// <summary>
		/// Retrieve a read-only view of the active buttons. Readonly because the only way to edit the buttons is with the exposed functions.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<I_ButtonRuntimeInfo> Buttons 
		{
			get 
			{
				// The live list is returned as a read-only view, so callers see later
				// registrations and removals.
				return m_ButtonInfo;
			}
		}

		/// <summary>
		/// Retrieve the number of registered buttons.
		/// </summary>
		public int ButtonCount 
		{
			get 
			{
				return m_ButtonInfo.Count;
			}
		}

		/// <summary>
		///		Register a button with the PEInput system.
		/// </summary>
		/// <param name="registerButton">The button parameters.</param>
		public bool RegisterButton (RegisterButton registerButton)
		{
			// Duplicate names are rejected rather than replacing the existing button.
			if(m_ButtonMap.ContainsKey(registerButton.buttonName))
				return false;
			ButtonInfo buttonInfo = new ButtonInfo ()
			{ 
				name = registerButton.buttonName,
				isStatelessButton = registerButton.isStateless,
				positive = registerButton.key,
				positiveAlt = registerButton.altKey,
				speed = registerButton.speed,
				negativeSpeed = registerButton.negativeSpeed,
			};
			m_ButtonMap.Add(registerButton.buttonName, buttonInfo);
			m_ButtonInfo.Add(buttonInfo);
			return true;
		}

		/// <summary>
		/// Unregister a button.
		/// </summary>
		/// <param name="buttonName">Button name to unregister.</param>
		public bool UnregisterButton (string buttonName)
		{
			if(!m_ButtonMap.ContainsKey(buttonName))
				return false;
			m_ButtonMap.Remove(buttonName);
			// Walks backwards so RemoveAt does not shift the next entry past the index.
			for(int i = m_ButtonInfo.Count - 1; i >= 0; i--){
				if(m_ButtonInfo[i].name.Equals(buttonName))
					m_ButtonInfo.RemoveAt(i);
			}
			return true;
		}

		/// <summary>
		/// Unregister all the buttons.
		/// </summary>
		public void UnregisterAllButtons ()
		{
			m_ButtonMap.Clear();
			m_ButtonInfo.Clear();
		}

		/// <summary>
		/// Update a key for a registered button.
		/// </summary>
		/// <param name="buttonName">Button to update.</param>
		/// <param name="key">The new key for the button.</param>
		/// <param name="altKey">The new optional alternate key for the button.</param>
		public bool UpdateButtonKey(string buttonName, KeyCode key, KeyCode? altKey) 
		{
			if (!m_ButtonMap.ContainsKey (buttonName))
				return false;
			ButtonInfo buttonInfo = m_ButtonMap[buttonName];
			// Only the keys change. Current press, click and value state carry over to the new
			// keys.
			buttonInfo.positiveAlt = altKey;
			buttonInfo.positive = key;
			return true;
		}

		/// <summary>
		/// Retrieve a registered button by name.
		/// </summary>
		/// <param name="buttonName">Button name to look up.</param>
		/// <returns>The input button if it exists.</returns>
		public I_ButtonRuntimeInfo GetButton (string buttonName)
		{
			ButtonInfo button;
			if (!m_ButtonMap.TryGetValue (buttonName, out button))
				return null;
			return button;
		}

		/// <summary>
		/// Update the buttons, to be called from the InputManager.
		/// </summary>
		internal void Update ()
		{
			for (int i = 0; i < m_ButtonInfo.Count; i++) {
				UpdateButton (m_ButtonInfo [i]);
			}
		}


		/// <summary>
		/// Update a button with the correct mappings.
		/// </summary>
		/// <param name="button">Button to update.</param>
		private void UpdateButton (ButtonInfo button)
		{
			// Ticks are 100 ns units. For example, 3,500,000 ticks is 350 ms.
			var t = DateTime.Now.Ticks;
			var positive = button.positive;
			var positiveAlt = button.positiveAlt;
			bool hasAltPositive = positiveAlt.HasValue;

			// Button down event
			if (!button.isPressing && (Input.GetKeyDown (positive) || hasAltPositive && Input.GetKeyDown (positiveAlt.Value))) {
				button.isDown = true;
				button.isPressing = true;
				button.isLongHeldTriggered = false;
				button.pressDownTime = t;
			}
			else if (button.isDown) {
				button.isDown = false;
			}

			// Button pressing event
			button.isPressing = Input.GetKey(positive) || hasAltPositive && Input.GetKey(positiveAlt.Value);

			// Button long-held event
			button.isLongHeld = false;
			if (!button.isLongHeldTriggered && button.isPressing) {
				var timeHeld = new TimeSpan(t - button.pressDownTime).TotalMilliseconds;
				// With the default of 1000, a key held from 0 ms fires once at the first frame at
				// or after 1000 ms.
				if (timeHeld >= threshold_long_held_time_milliseconds) {
					button.isLongHeld = true;
					button.longheldTime = t;
					button.isLongHeldTriggered = true;
				}
			}
				
			// Button up event
			if (Input.GetKeyUp(positive) || hasAltPositive && Input.GetKeyUp(positiveAlt.Value)) {
				button.isUp = true;
				button.isPressing = false;
				button.isLongHeldTriggered = false;
				button.releaseTime = t;
			}
			else if(button.isUp){
				button.isUp = false;
			}

			// Button reset click events
			button.isDoubleClick = false;
			button.isClick = false;

			// Handle button click and double click events
			if (button.isUp) { 
				// A click is measured on release. With the default of 350, pressing at 0 ms and
				// releasing at 300 ms counts, but releasing at 400 ms does not.
				var timeHeld = new TimeSpan(t - button.pressDownTime).TotalMilliseconds;
				if (timeHeld <= threshold_single_click_time_milliseconds) {
					button.isClick = true;

					// check for double click
					bool wasSingleClick = button.clickTime > 0;
					button.previousClickTime = button.clickTime;
					button.clickTime = t;
					if (wasSingleClick) {
						// The gap is measured between the two releases. With the default, releases
						// at 1000 ms and 1300 ms form a double click.
						var timeCountToDoubleClick = new TimeSpan(t - button.previousClickTime).TotalMilliseconds;
						if (timeCountToDoubleClick <= threshold_double_click_time_milliseconds) {
							button.isDoubleClick = true;
							button.doubleClickTime = t;
						}
					}

				}
			}

			// handle lerping the button value if not a stateless button
			if(button.isStatelessButton){
				// Stateless buttons snap to 0 or 1. Others move toward the target at speed or
				// negativeSpeed scaled by frame time.
				button.currentValue = button.isPressing ? 1 : 0;
			}else{
				// not down so press to full
				if(button.isPressing && !Mathf.Approximately(1,button.currentValue))
					button.currentValue = PEMathf.Approach(button.currentValue, 1, button.speed, Time.deltaTime);
				// not up so let go to 0
				if(!button.isPressing && !Mathf.Approximately(0,button.currentValue))
					button.currentValue = PEMathf.Approach(button.currentValue, 0, button.negativeSpeed, Time.deltaTime);
			}
		}

	}
}
