/*
 * Polls UI input once per frame into a caller-owned UIInput. Button and navigation states from
 * every Rewired player are merged with OR, and mouse buttons and movement are read from Unity's
 * Input. Together they decide whether the UI is in controller or mouse mode and how long it has
 * been idle. Callers must pass the same UIInput each frame, because the previous mode and mouse
 * position are read back from it.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

public class UIInput
{
	public Rewired.Player ActivePlayer;

	public bool ControllerMode;
	public bool ConfirmDown;
	public bool ConfirmUp;
	public bool Abort;
	public bool Start;
	public bool Back;

	public bool NavigateRight;
	public bool NavigateLeft;
	public bool NavigateUp;
	public bool NavigateDown;
	public int NavigateHorizontal;
	public int NavigateVertical;

	public Vector2 MousePosition;
	public bool MouseDown;
	public bool MouseUp;

	public float LastInput;
	public bool AnyInput;

	/// <summary>
	/// Clears the per-frame fields; LastInput, AnyInput and ActivePlayer are not touched.
	/// </summary>
	public void Reset()
	{
		ControllerMode = false;
		Back = Start = Abort = ConfirmDown = ConfirmUp = false;
		NavigateRight = NavigateLeft = NavigateUp = NavigateDown = false;
		NavigateHorizontal = NavigateVertical = 0;

		MousePosition = Vector2.zero;
		MouseDown = MouseUp = false;
	}
}

public static class InputHandler
{
	public static readonly List<Rewired.Player> RewiredPlayers;

	private const float MIN_MOUSEMOVEMENT = 3;
	private const float MIN_MOUSEMOVEMENT_SQR = 9;

	private const int ACTION_UI_START = 5;
	private const int ACTION_UI_BACK = 6;
	private const int ACTION_UI_SELECT = 7;
	private const int ACTION_UI_HORIZONTAL = 9;
	private const int ACTION_UI_ESCAPE = 10;
	private const int ACTION_UI_VERTICAL = 13;

	static InputHandler()
	{
		RewiredPlayers = new List<Rewired.Player>( ReInput.players.Players );
	}

	public static void GetUIInput( ref UIInput uiInput, float deltaTime )
	{
		// The previous mode and mouse position are saved before Reset clears them; they are needed
		// to measure mouse movement and to keep the mode when nothing happens.
		bool controllerMode = uiInput.ControllerMode;
		var mousePosition = uiInput.MousePosition;

		uiInput.Reset ();

		// get inputs from players
		bool isAnyButtonPressed = false;
		for (int j = 0; j < RewiredPlayers.Count; j++)
		{
			Rewired.Player currentPlayer = RewiredPlayers [j]; 
			uiInput.ConfirmDown	|= currentPlayer.GetButtonDown(ACTION_UI_SELECT);
			uiInput.ConfirmUp	|= currentPlayer.GetButtonUp(ACTION_UI_SELECT);
			uiInput.Abort		|= currentPlayer.GetButtonDown(ACTION_UI_ESCAPE);
			uiInput.Start		|= currentPlayer.GetButtonDown(ACTION_UI_START);
			uiInput.Back		|= currentPlayer.GetButtonDown(ACTION_UI_BACK);

			// If opposite directions are pressed in the same frame, both flags are set but the
			// later check decides NavigateHorizontal: left wins within one player, and a later
			// player overrides an earlier one.
			if (currentPlayer.GetButtonDown (ACTION_UI_HORIZONTAL))
			{
				uiInput.NavigateHorizontal = 1;
				uiInput.NavigateRight = true;
			}

			if (currentPlayer.GetNegativeButtonDown (ACTION_UI_HORIZONTAL))
			{
				uiInput.NavigateHorizontal = -1;
				uiInput.NavigateLeft = true;
			}

			if (currentPlayer.GetButtonDown (ACTION_UI_VERTICAL))
			{
				uiInput.NavigateVertical = 1;
				uiInput.NavigateUp = true;
			}

			if (currentPlayer.GetNegativeButtonDown (ACTION_UI_VERTICAL))
			{
				uiInput.NavigateVertical = -1;
				uiInput.NavigateDown = true;
			}

			// GetAnyButton reports held buttons, not only new presses, so holding any button keeps
			// controller mode and AnyInput on.
			isAnyButtonPressed |= currentPlayer.GetAnyButton () | currentPlayer.GetAnyNegativeButton ();
		}

		// Determine controllerMode
		uiInput.ControllerMode |= isAnyButtonPressed;

		// get inputs from mouse
		uiInput.MousePosition = Input.mousePosition;
		// Movement is compared squared against MIN_MOUSEMOVEMENT_SQR, 3 squared, to avoid a square
		// root: a move of (2, 2) gives 8 and is ignored, while (3, 1) gives 10 and counts.
		float mouseSqrMouvement = Vector2.SqrMagnitude( uiInput.MousePosition - mousePosition );
		// Mouse buttons 0 to 2 are left, right and middle.
		for (int i = 0; i <= 2; i++) {
			uiInput.MouseUp |= Input.GetMouseButtonUp (i);
			uiInput.MouseDown |= Input.GetMouseButtonDown (i);
		}

		bool isAnyMousePressed = mouseSqrMouvement > MIN_MOUSEMOVEMENT_SQR;
		isAnyMousePressed |= uiInput.MouseDown;
		isAnyMousePressed |= uiInput.MouseUp;


		// Mouse activity without a button press leaves ControllerMode false, switching to mouse
		// mode; a button press switches to controller mode even if the mouse also moved.
		if (!uiInput.ControllerMode && !isAnyMousePressed)
		{
			// no input at all, keep the previous mode
			uiInput.ControllerMode = controllerMode;
		}


		// track last time input happened
		uiInput.AnyInput = isAnyButtonPressed || isAnyMousePressed;

		// LastInput accumulates deltaTime while idle and restarts at 0 on any input.
		if (uiInput.AnyInput)
			uiInput.LastInput = 0;
		else
			uiInput.LastInput += deltaTime;
	}
}
