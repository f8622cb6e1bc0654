using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player controller: input, movement states, shooting and visuals of the player entities.
/// Movement runs on each player's local time, so slow motion slows it.
/// </summary>
public static class PlayerSystem
{
	/// <summary>
	/// A stick pushed less than this does not change the aim.
	/// </summary>
	const float AIM_THRESHOLD = 0.3f;
	/// <summary>
	/// Solid colliders this close to the player's collider count as touched.
	/// </summary>
	const float CONTACT_DISTANCE = 0.05f;
	/// <summary>
	/// Below this horizontal speed a player stands (Idle) and a slide ends.
	/// </summary>
	const float STAND_SPEED = 0.1f;

	public static void UpdateInputs(LocalInputList inputs)
	{
		float duckingThreshold = Game.Assets.CharacterSettings.duckingThreshold;
		for (int i = 0; i < inputs.Count; i++)
		{
			LocalInput input = inputs.LocalInputs[i];
			Rewired.Player device = input.DevicePlayer;
			input.Horizontal = device.GetAxis((int)EInputAction.Horizontal);
			input.Vertical = device.GetAxis((int)EInputAction.Vertical);

			// The aim stick decides; without it the player aims where it moves.
			Vector2 aim = new Vector2(device.GetAxis((int)EInputAction.AimHorizontal), device.GetAxis((int)EInputAction.AimVertical));
			if (aim.sqrMagnitude < AIM_THRESHOLD * AIM_THRESHOLD)
			{
				aim = new Vector2(input.Horizontal, input.Vertical);
			}
			if (aim.sqrMagnitude >= AIM_THRESHOLD * AIM_THRESHOLD)
			{
				input.Aim = aim.normalized;
			}

			input.JumpPressed = device.GetButtonDown((int)EInputAction.Jump);
			input.JumpHeld = device.GetButton((int)EInputAction.Jump);
			input.JumpReleased = device.GetButtonUp((int)EInputAction.Jump);
			input.ShootPressed = device.GetButtonDown((int)EInputAction.Fire);
			input.Duck = duckingThreshold > 0 && input.Vertical <= -duckingThreshold;
		}
	}

	public static void UpdateStates(PlayerInputColliderMovementStateTimeList players)
	{
		CharacterSettings settings = Game.Assets.CharacterSettings;
		int layer = settings.RaycastLayer;
		for (int i = 0; i < players.Count; i++)
		{
			PlayerState state = players.PlayerStates[i];
			PlayerMovement movement = players.PlayerMovements[i];

			// The physics step took out of the body's velocity what floors, walls and ceilings
			// stopped; back on local time it is the player's velocity.
			if (movement.AppliedTimeScale > 0)
			{
				movement.Velocity = movement.Rigidbody.velocity / movement.AppliedTimeScale;
			}

			Bounds bounds = players.PlayerColliders[i].Collider.bounds;
			float halfWidth = bounds.extents.x;
			float feet = bounds.min.y;

			// A thin box at the feet, a little narrower than the player, so walls beside it are no
			// ground.
			Vector2 feetBox = new Vector2(bounds.size.x - 2 * CONTACT_DISTANCE, CONTACT_DISTANCE);
			Vector2 feetCenter = new Vector2(bounds.center.x, feet + CONTACT_DISTANCE * 0.5f);
			state.IsGrounded = movement.Velocity.y <= 0 && Physics2D.BoxCast(feetCenter, feetBox, 0, Vector2.down, CONTACT_DISTANCE, layer);

			// A wall meets both rays; a ledge only the lower one.
			state.WallSide = 0;
			state.LedgeSide = 0;
			for (int side = -1; side <= 1; side += 2)
			{
				Vector2 direction = new Vector2(side, 0);
				float distance = halfWidth + CONTACT_DISTANCE;
				if (Physics2D.Raycast(new Vector2(bounds.center.x, feet + settings.LowerRayYOffset), direction, distance, layer))
				{
					if (Physics2D.Raycast(new Vector2(bounds.center.x, feet + settings.UperRayYOffset), direction, distance, layer))
					{
						state.WallSide = side;
					}
					else
					{
						state.LedgeSide = side;
					}
				}
			}

			bool ducking = state.IsGrounded && players.LocalInputs[i].Duck;
			state.DuckStarted = ducking && !state.IsDucking;
			state.IsDucking = ducking;
		}
	}

	public static void UpdateMovements(ref List<IGameEvent> events, PlayerStateInputMovementTimeShotList players)
	{
		CharacterSettings settings = Game.Assets.CharacterSettings;
		for (int i = 0; i < players.Count; i++)
		{
			LocalInput input = players.LocalInputs[i];
			PlayerState state = players.PlayerStates[i];
			PlayerMovement movement = players.PlayerMovements[i];
			LocalTimeScale time = players.LocalTimeScales[i];
			float dt = time.DeltaTime;
			Vector2 velocity = movement.Velocity;

			// horizontal
			if (state.IsGrounded)
			{
				if (state.DuckStarted && settings.MaxGroundSlideStartSpeed > 0 && Mathf.Abs(velocity.x) > STAND_SPEED && time.Time >= movement.NextSlideTime)
				{
					movement.IsSliding = true;
					movement.NextSlideTime = time.Time + settings.GroundSlideInterval;
					velocity.x = (velocity.x < 0 ? -1 : 1) * settings.MaxGroundSlideStartSpeed;
				}
				if (movement.IsSliding && (!state.IsDucking || Mathf.Abs(velocity.x) <= STAND_SPEED))
				{
					movement.IsSliding = false;
				}

				if (movement.IsSliding)
				{
					velocity.x = Duck(velocity.x, input.Horizontal, settings.MaxGroundSlideStartSpeed, settings.groundSlidingAcceleration, settings.groundSlidingFriction, dt);
				}
				else if (state.IsDucking)
				{
					velocity.x = Duck(velocity.x, input.Horizontal, settings.walkSpeed, settings.groundCrouchAcceleration, settings.groundFriction, dt);
				}
				else
				{
					velocity.x = Walk(velocity.x, input.Horizontal * settings.walkSpeed, settings.groundMovementAcceleration, settings.groundFriction, dt);
				}
			}
			else
			{
				movement.IsSliding = false;
				velocity.x = Walk(velocity.x, input.Horizontal * settings.walkSpeed, settings.airMovmentAcceleration, settings.airFriction, dt);
			}

			// vertical
			int wallSide = state.WallSide != 0 ? state.WallSide : state.LedgeSide;
			if (state.IsGrounded)
			{
				velocity.y = Mathf.Max(velocity.y, 0);
				movement.AirJumps = 0;
				movement.IsLedgeJumping = false;
			}
			else
			{
				if (movement.IsLedgeJumping && (time.Time >= movement.LedgeJumpEnd || !input.JumpHeld))
				{
					movement.IsLedgeJumping = false;
					velocity.y *= settings.LedgeJumpStopPercent;
				}
				// A ledge jump carries the player up at its speed, without gravity.
				if (!movement.IsLedgeJumping)
				{
					velocity.y -= settings.Gravity * dt;
				}
				// Sliding down a wall is slowed, more while pushing into it.
				if (wallSide != 0 && velocity.y < 0)
				{
					float friction = input.Horizontal * wallSide > 0 ? settings.wallFriction : settings.wallReleaseFriction;
					velocity.y -= velocity.y * Mathf.Min(1, friction * dt);
				}
			}
			if (movement.IsJumping && (velocity.y <= 0 || input.JumpReleased))
			{
				if (velocity.y > 0)
				{
					velocity.y *= settings.jumpReleaseVelocityPercent;
				}
				movement.IsJumping = false;
			}

			// jumps
			if (input.JumpPressed)
			{
				PlayerJump.JumpType? jump = null;
				if (state.IsGrounded)
				{
					jump = PlayerJump.JumpType.Ground;
					velocity.y = settings.jumSpeed;
				}
				else if (state.LedgeSide != 0)
				{
					jump = PlayerJump.JumpType.Ledge;
					velocity.y = settings.LedgeJumpSpeed;
					movement.IsLedgeJumping = true;
					movement.LedgeJumpEnd = time.Time + settings.LedgeJumpDuration;
				}
				else if (state.WallSide != 0)
				{
					jump = PlayerJump.JumpType.Wall;
					velocity.x = -state.WallSide * settings.horizontalWallJumpSpeed;
					velocity.y = settings.verticalWallJumpSpeed;
				}
				else if (movement.AirJumps < settings.MaxNumberOfAirJumps)
				{
					jump = PlayerJump.JumpType.Air;
					movement.AirJumps++;
					velocity.y = settings.AirJumpSpeed;
					// An air jump may turn the player to where it steers.
					if (input.Horizontal != 0)
					{
						float side = input.Horizontal < 0 ? -1 : 1;
						velocity.x = side * Mathf.Max(velocity.x * side, settings.HorizontalAirJumpSpeed);
					}
				}

				if (jump.HasValue)
				{
					// A ledge jump ends on release by its own stop percent.
					movement.IsJumping = jump.Value != PlayerJump.JumpType.Ledge;
					movement.IsSliding = false;
					movement.LastJump = jump.Value;
					PlayerJump jumpEvent = Game.Pool.GetGameEvent<PlayerJump>();
					jumpEvent.PlayerID = players.IDs[i];
					jumpEvent.Type = jump.Value;
					events.Add(jumpEvent);
				}
			}

			// Nothing pushes into a wall beside the player, so the body does not rub along it.
			if (wallSide != 0 && velocity.x * wallSide > 0)
			{
				velocity.x = 0;
			}
			movement.Velocity = velocity;
		}
	}

	/// <summary>
	/// Speeds up toward the target speed with the acceleration; slows down (no input, or faster
	/// than the target) with the friction.
	/// </summary>
	static float Walk(float velocity, float target, float acceleration, float friction, float dt)
	{
		bool speedingUp = target != 0 && (velocity * target < 0 || Mathf.Abs(velocity) < Mathf.Abs(target));
		return Mathf.MoveTowards(velocity, target, (speedingUp ? acceleration : friction) * dt);
	}

	/// <summary>
	/// Ducking and sliding: the friction always slows the player, the input pushes with the
	/// acceleration, up to the maximum speed.
	/// </summary>
	static float Duck(float velocity, float input, float maxSpeed, float acceleration, float friction, float dt)
	{
		velocity = Mathf.MoveTowards(velocity, 0, friction * dt) + input * acceleration * dt;
		return Mathf.Clamp(velocity, -maxSpeed, maxSpeed);
	}

	public static void Shooting(ref List<IGameEvent> events, PlayerShotInputMovementTimeList players, PlayerHitboxShotList targets)
	{
		CharacterSettings settings = Game.Assets.CharacterSettings;
		for (int i = 0; i < players.Count; i++)
		{
			LocalInput input = players.LocalInputs[i];
			Shots shots = players.Shotses[i];
			LocalTimeScale time = players.LocalTimeScales[i];

			ShowShots(shots);

			if (!input.ShootPressed || time.Time < shots.NextShotTime)
			{
				continue;
			}
			shots.NextShotTime = time.Time + 1f / settings.shotsPerSecond;

			if (shots.CarryingBallID >= 0)
			{
				BallShotEvent ballShot = Game.Pool.GetGameEvent<BallShotEvent>();
				ballShot.BallID = shots.CarryingBallID;
				ballShot.PlayerID = players.IDs[i];
				ballShot.Direction = input.Aim;
				events.Add(ballShot);
			}
			else if (shots.ShotsLeft > 0)
			{
				BulletShootEvent shot = Game.Pool.GetGameEvent<BulletShootEvent>();
				shot.ShooterID = players.IDs[i];
				shot.Position = (Vector2)shots.ShootCenter.position + input.Aim * settings.shootStartDistance;
				shot.Direction = input.Aim;
				events.Add(shot);
				// recoil
				players.PlayerMovements[i].Velocity -= input.Aim * settings.recoilStrength;
			}
			else
			{
				EmptyShot emptyShot = Game.Pool.GetGameEvent<EmptyShot>();
				emptyShot.PlayerID = players.IDs[i];
				events.Add(emptyShot);
			}
		}
	}

	public static void ApplyMovement(PlayerMovementTimeList players)
	{
		for (int i = 0; i < players.Count; i++)
		{
			PlayerMovement movement = players.PlayerMovements[i];
			float scale = players.LocalTimeScales[i].Scale;
			movement.Rigidbody.velocity = movement.Velocity * scale;
			movement.AppliedTimeScale = scale;
		}
	}

	public static void UpdateVisuals(LevelObjects level, PlayerInputStateAnimationReferenceTimeMovementList players)
	{
		for (int i = 0; i < players.Count; i++)
		{
			LocalInput input = players.LocalInputs[i];
			PlayerAnimation animation = players.PlayerAnimations[i];
			CharacterReferences character = players.PlayerInstances[i].Character;

			// The aim follows the movement while the aim stick rests, so facing the aim also faces
			// where the player moves; straight up or down keeps the side.
			if (Mathf.Abs(input.Aim.x) > 0.01f)
			{
				character.SkeletonAnimation.skeleton.ScaleX = input.Aim.x < 0 ? -1 : 1;
			}

			CharacterAnimationState next = AnimationStateOf(players.PlayerStates[i], players.PlayerMovements[i]);
			if (next != animation.State)
			{
				animation.State = next;
				Play(character, animation.Settings, next);
			}

			character.Arrow.transform.rotation = MathUtil.RotationFromDirection(input.Aim);
		}
	}

	static CharacterAnimationState AnimationStateOf(PlayerState state, PlayerMovement movement)
	{
		Vector2 velocity = movement.Velocity;
		if (state.IsGrounded)
		{
			if (movement.IsSliding)
				return CharacterAnimationState.Slide;
			if (state.IsDucking)
				return CharacterAnimationState.Duck;
			return Mathf.Abs(velocity.x) > STAND_SPEED ? CharacterAnimationState.Run : CharacterAnimationState.Idle;
		}
		if (movement.IsLedgeJumping)
			return CharacterAnimationState.LedgeJump;
		if ((state.WallSide != 0 || state.LedgeSide != 0) && velocity.y < 0)
			return CharacterAnimationState.WallSlide;
		if (velocity.y > 0)
			return movement.LastJump == PlayerJump.JumpType.Air ? CharacterAnimationState.AirJump : CharacterAnimationState.Jump;
		return CharacterAnimationState.Fall;
	}

	static void Play(CharacterReferences character, CharacterAnimationSettings settings, CharacterAnimationState state)
	{
		CharacterAnimationSettings.AnimationData data = settings.Animations[(int)state];
		character.SkeletonAnimation.AnimationState.SetAnimation(0, data.Name, data.Loop).TimeScale = data.Speed;
	}

	/// <summary>
	/// Starts the skin's idle animation on the character, facing right.
	/// </summary>
	public static void SetSkin(CharacterReferences character, CharacterSkin skin)
	{
		character.SkeletonAnimation.skeleton.ScaleX = 1;
		Play(character, skin.AnimationSettings, CharacterAnimationState.Idle);
	}

	/// <summary>
	/// The ammunition icons show the shots the player holds.
	/// </summary>
	public static void ShowShots(Shots shots)
	{
		for (int j = 0; j < shots.Bullets.Length; j++)
		{
			shots.Bullets[j].enabled = j < shots.ShotsLeft;
		}
	}

	/// <summary>
	/// The aiming arrow and the ammunition icons take the team's colour.
	/// </summary>
	public static void ApplyTeamID(PlayerInstance player, int teamID)
	{
		Color color = Game.Assets.TeamSkins[teamID].Color;
		player.Character.Arrow.color = color;
		SpriteRenderer[] icons = player.Player.Bullets;
		for (int i = 0; i < icons.Length; i++)
		{
			icons[i].color = color;
		}
	}
}
