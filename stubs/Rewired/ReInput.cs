// Stand-in for Rewired's ReInput (no input devices here): four players (ids 0..3) whose action values the host or a test sets.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private const int PLAYER_COUNT = 4;

        private static readonly PlayerHelper _players = new PlayerHelper(PLAYER_COUNT);

        static ReInput()
        {
            Subscribe();
        }

        public static PlayerHelper players
        {
            get { return _players; }
        }

        /// <summary>Called by Engine.Reset: releases every action of every player. The Player objects stay the same.</summary>
        internal static void ResetAll()
        {
            foreach (Player p in _players.Players)
                p.Clear();
            Subscribe();
        }

        private static void Subscribe()
        {
            Engine.EarlyUpdate -= Tick;
            Engine.EarlyUpdate += Tick;
        }

        private static void Tick()
        {
            foreach (Player p in _players.Players)
                p.NextFrame();
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> _list = new List<Player>();

            internal PlayerHelper(int count)
            {
                for (int i = 0; i < count; i++)
                    _list.Add(new Player());
            }

            public IList<Player> Players
            {
                get { return _list.AsReadOnly(); }
            }

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < _list.Count ? _list[playerId] : null;
            }
        }
    }
}
