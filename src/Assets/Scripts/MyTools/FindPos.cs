/*
 * Turns a seat's position into where a client or worker stands beside it by adding a fixed offset
 * per role. The offsets are constant, so each result moves with the seat alone.
 */
using UnityEngine;

namespace MyTools
{
    /// <summary>
    /// 由座位位置求人物站立的位置
    /// </summary>
    public static class FindPos
    {
        /// <summary>
        /// 顾客走到等待座位旁的位置，坐下时右移0.25落在座位上
        /// </summary>
        private static readonly Vector3 _clientWaitOffset = new Vector3(-0.25f, 0f, 0f);

        /// <summary>
        /// 顾客走到洗头座位旁的位置，之后躺到座位上
        /// </summary>
        private static readonly Vector3 _clientWashOffset = new Vector3(-0.6f, 0f, 0f);

        /// <summary>
        /// 顾客走到理发座位旁的位置，坐下时左移0.1落在座位上
        /// </summary>
        private static readonly Vector3 _clientBarberOffset = new Vector3(0.1f, 0f, 0f);

        /// <summary>
        /// 理发师站在顾客面前（顾客朝右，理发师朝左）
        /// </summary>
        private static readonly Vector3 _hairdresserOffset = new Vector3(1f, 0f, 0f);

        /// <summary>
        /// 洗头工站在躺下的顾客头前（面朝前方）
        /// </summary>
        private static readonly Vector3 _washerWashOffset = new Vector3(0.3f, 0f, -0.2f);

        public static Vector3 ClientWaitPos(Vector3 seatPos)
        {
            // A seat at (2, 0, 5) gives (1.75, 0, 5).
            return seatPos + _clientWaitOffset;
        }

        public static Vector3 ClientWashPos(Vector3 seatPos)
        {
            return seatPos + _clientWashOffset;
        }

        public static Vector3 ClientBarberPos(Vector3 seatPos)
        {
            return seatPos + _clientBarberOffset;
        }

        public static Vector3 HairdresserPos(Vector3 seatPos)
        {
            // A seat at (2, 0, 5) puts the hairdresser at (3, 0, 5), one unit to the right.
            return seatPos + _hairdresserOffset;
        }

        public static Vector3 WasherWashPos(Vector3 seatPos)
        {
            // Besides shifting 0.3 right, this offset moves the washer 0.2 toward negative z.
            return seatPos + _washerWashOffset;
        }
    }
}
