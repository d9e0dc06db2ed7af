/*
 * A serializable record of one die throw: its type, starting face, throw direction and strength,
 * spin axis and torque, and the face it landed on.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    using Engine.Model;
    using System;
    using UnityEngine;

    [Serializable]
    public class RollDieRecord
    {
        public DieType DieType;

        public float ThrowStrength;

        public Vector3 ThrowDirection;

        public float RotationTorque;

        public Vector3 RotationAxis;

        public int InitialFace;

        /// <summary>
        /// The constructor does not set this field, so it stays 0 until assigned. ToString prints
        /// it.
        /// </summary>
        public int ResultFace;

        /// <summary>
        /// The argument order differs from the field order: direction comes before strength, and
        /// axis before torque.
        /// </summary>
        public RollDieRecord(DieType type, int initialFace, Vector3 direction, float strength, Vector3 axis, float torque)
        {
            DieType = type;
            InitialFace = initialFace;
            ThrowDirection = direction;
            ThrowStrength = strength;
            RotationAxis = axis;
            RotationTorque = torque;
        }

        #region Overrides of Object
        public override string ToString()
        {
            return string.Format("[RollDieRecord: {0}]", ResultFace);
        }
        #endregion
    }
}
