/*
 * Static waypoint entry: short ID, position index string, area string, local 2D position, position
 * type, nearby position strings and an input position; all fields are NonSerialized.
 */
namespace CALMENO
{
    using System;
    using UnityEngine;

    public class WayPointData
    {
        [NonSerialized]
        public short sID;
        [NonSerialized]
        public string strWayPosIdx;
        [NonSerialized]
        public string strSbiArea;
        [NonSerialized]
        public Vector2 vLocalPosition;
        [NonSerialized]
        public PositionType ePosType;
        [NonSerialized]
        public string[] aryNearPos;
        [NonSerialized]
        public string strInputPos;
    }
}
