/*
 * Asset that maps each CharacterAnimationState to a Spine animation name with loop flag, speed and
 * offset, plus curves and distances for the pistol IK.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class CharacterAnimationSettings : ScriptableObject
{
    [Serializable]
    public struct AnimationData
    {
        /// <summary>
        /// The Spine attribute lets the inspector pick names from the named skeleton data asset.
        /// </summary>
        [SpineAnimation(SkeletonDataAssetName = "Bintain_SkeletonData")]
        public string Name;
        public bool Loop;
        public float Speed;
        public float Offset;
    }
    [Serializable]
    public class EnumAnimationDataList : EnumList<AnimationData> { }
    [EnumList(typeof(CharacterAnimationState))]
    public EnumAnimationDataList Animations;

    // Pistol IK
    [Header("PistelIK")]
    public float DistanceMultipliers;
    public AnimationCurve RistDistance;
    public AnimationCurve RistAngleOffset;
    public float HandDistance;
}
