/// <summary>
/// DeathSystem advances a dying player by adding 1, so the order is the sequence of a death:
/// Slomotion, Dead, Reasembly, Invincible, then Alive.
/// </summary>
public enum DeathState
{
	Slomotion,
	Dead,
	Reasembly,
	Invincible,
	Alive
}
