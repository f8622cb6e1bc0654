/*
 * Holds, per combination of components, parallel arrays in which index i of every array belongs to
 * the entity whose ID is IDs[i]. The entities carry a player hitbox, a wall collider, a bullet
 * with time scale and team, or respawnable ammunition. Add appends at index Count, Remove moves
 * the last row into the removed one, and Clear resets Count. Live rows therefore always sit at
 * indices 0 to Count-1, and readers loop over that range on the public arrays.
 */
using UnityEngine;

/// <summary>
/// One row per added entity, pairing its ID with its PlayerHitbox.
/// </summary>
public class PlayerList : TupleList
{
    public int[] IDs = new int[4];
    public PlayerHitbox[] PlayerHitboxes = new PlayerHitbox[4];


    public override void Add(Entity entity)
    {
        // Only IDs.Length is tested, so every parallel array is enlarged in this same branch to
        // keep it as long as IDs.
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref PlayerHitboxes);
        }
        IDs[Count] = entity.ID;
        PlayerHitboxes[Count] = entity.GetComponent<PlayerHitbox>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        // Example: with Count 3 and IDs [7,9,4], removing 9 gives index 1 and Count 2. IDs[1]
        // becomes 4 and IDs[2] becomes 0, leaving [7,4], so row order is not preserved.
        var index = IndexOf(entityID);
        // Count drops first so that it points at the last live row; that row fills the gap, and
        // its old slot is then zeroed or nulled.
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        PlayerHitboxes[index] = PlayerHitboxes[Count];
        PlayerHitboxes[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        // IDs are left untouched, but IndexOf never reads at or past Count, so the stale values
        // cannot be matched.
        System.Array.Clear(PlayerHitboxes, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Same row layout as PlayerList, pairing each ID with the entity's WallCollider.
/// </summary>
public class WallColliderList : TupleList
{
    public int[] IDs = new int[16];
    public WallCollider[] WallColliders = new WallCollider[16];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref WallColliders);
        }
        IDs[Count] = entity.ID;
        WallColliders[Count] = entity.GetComponent<WallCollider>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        WallColliders[index] = WallColliders[Count];
        WallColliders[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(WallColliders, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Each row keeps three components of one entity, its Bullet, LocalTimeScale and TeamID, so all
/// three can be read at one index.
/// </summary>
public class BulletTimeTeamList : TupleList
{
    public int[] IDs = new int[16];
    public Bullet[] Bullets = new Bullet[16];
    public LocalTimeScale[] LocalTimeScales = new LocalTimeScale[16];
    public TeamID[] TeamIDs = new TeamID[16];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            // All four arrays grow together; skipping one would leave it shorter than IDs, and the
            // writes below would run past its end.
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref Bullets);
            ListUtil.EnlargeArray(ref LocalTimeScales);
            ListUtil.EnlargeArray(ref TeamIDs);
        }
        IDs[Count] = entity.ID;
        Bullets[Count] = entity.GetComponent<Bullet>();
        LocalTimeScales[Count] = entity.GetComponent<LocalTimeScale>();
        TeamIDs[Count] = entity.GetComponent<TeamID>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        Bullets[index] = Bullets[Count];
        Bullets[Count] = null;
        LocalTimeScales[index] = LocalTimeScales[Count];
        LocalTimeScales[Count] = null;
        TeamIDs[index] = TeamIDs[Count];
        TeamIDs[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(Bullets, 0, Count);
        System.Array.Clear(LocalTimeScales, 0, Count);
        System.Array.Clear(TeamIDs, 0, Count);
        Count = 0;
    }
}

/// <summary>
/// Same row layout, for entities holding a RespawnableAmunition component.
/// </summary>
public class RespawnableAmunitionList : TupleList
{
    public int[] IDs = new int[16];
    public RespawnableAmunition[] RespawnableAmunitions = new RespawnableAmunition[16];


    public override void Add(Entity entity)
    {
        if (Count >= IDs.Length)
        {
            ListUtil.EnlargeArray(ref IDs);
            ListUtil.EnlargeArray(ref RespawnableAmunitions);
        }
        IDs[Count] = entity.ID;
        RespawnableAmunitions[Count] = entity.GetComponent<RespawnableAmunition>();
        Count++;
    }

    public override void Remove(int entityID)
    {
        var index = IndexOf(entityID);
        Count--;
        IDs[index] = IDs[Count];
        IDs[Count] = 0;
        RespawnableAmunitions[index] = RespawnableAmunitions[Count];
        RespawnableAmunitions[Count] = null;
    }

    public override int IndexOf(int id)
    {
        for (var i = 0; i < Count; i++)
        {
            if (IDs[i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    public override void Clear()
    {
        System.Array.Clear(RespawnableAmunitions, 0, Count);
        Count = 0;
    }
}
