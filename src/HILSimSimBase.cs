/*
 * Defines the contract each simulator connection follows and the data record exchanged with it. A
 * connection is set up from a settings string, then Read fills a caller-owned SimData by reference
 * and Write sends one back; subclasses raise RcvSimPacketEvent through NotifyRcvSimPacket with an
 * elapsed time. SimData mixes per-instance flight state with static home and failure flags shared
 * by every instance.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace HILSim
{
    /// <summary>
    /// Base class of a simulator connection.
    /// </summary>
    internal abstract class SimBase : IDisposable
    {
        public delegate void RcvSimPacketHandler(double dt);

        public event RcvSimPacketHandler RcvSimPacketEvent;

        /// <summary>
        /// Settable only within this assembly, so readiness is reported by internal code while
        /// outside callers can only read it.
        /// </summary>
        public bool IsReady { get; internal set; }

        /// <summary>
        /// Created but not started; each instance gets its own stopwatch for subclasses to time
        /// with.
        /// </summary>
        protected Stopwatch PerfTmr = new Stopwatch();

        public abstract bool Setup(string comSetting);
        /// <summary>
        /// Returns a success flag; ref lets an implementation update fields of, or replace, the
        /// caller's SimData.
        /// </summary>
        public abstract bool Read(ref SimData simData);
        public abstract void Write(SimData simData);
        public abstract void Dispose();

        protected virtual void NotifyRcvSimPacket(double dt)
        {
            // Handlers run synchronously on whichever thread calls this; the null-conditional call
            // makes raising with no subscribers a no-op.
            RcvSimPacketEvent?.Invoke(dt);
        }
    }

    /// <summary>
    /// The object containing all of the information that will be passed to the sim plugin.
    /// </summary>
    public class SimData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region POS_DAT(位置数据)
        //飞机航向地理坐标，osg坐标系，往左偏航为正 
        //简洁版是把飞机的航向用左旋坐标系表示(航向减),把载机的航向和飞机姿态合起来算出飞机的航向地理坐标(航向加).
        //计算时把他们转化为右旋坐标再计算

        public double Lat { get; set; }
        public double Lng { get; set; }
        //高度本地化，以ENU为坐标系，X正北，Y正东，高度正天
        public float Alt { get; set; }
        public float Hdg { get; set; }
        public float AGL { get; set; }//相对于地面高度
        #endregion

        #region COMPUTED_DAT
        public float GndSpeed { get; set; }
        public float AirSpeed { get; set; }
        public float WindVelX { get; set; }//本地化的风速
        public float WindVelY { get; set; }
        public float WindVelZ { get; set; }
        #endregion

        #region POS(位置模型)
        //飞机以ENU为坐标系, xyz单位m
        public float PosX { get; set; }
        public float PosY { get; set; }
        public float PosZ { get; set; }
        public float VelX { get; set; }
        public float VelY { get; set; }
        public float VelZ { get; set; }
        public double HomeLat { get; set; }
        public double HomeLng { get; set; }
        public float InitPosX { get; set; }
        public float InitPosY { get; set; }
        public float InitPosZ { get; set; }
        #endregion

        #region ACCEL_GYRO_MAG
        //三轴加速度加速度计测量, x-North/y-East/z-Down (m/s^2)
        public float AccelX { get; set; }
        public float AccelY { get; set; }
        public float AccelZ { get; set; }
        //三轴角速度p, q, r, 右手系roll轴向右为正, pitch轴向上为正, yaw轴向左为正 (rad/s)
        public float GyroX { get; set; }
        public float GyroY { get; set; }
        public float GyroZ { get; set; }
        //三轴磁力 (X, Y, Z)
        public float MagX { get; set; }
        public float MagY { get; set; }
        public float MagZ { get; set; }
        #endregion

        #region EULER
        public float Roll { get; set; }//单位rad
        //飞机以ENU为坐标系, roll保持w轴，pitch保持u-v平面，yaw起始时指向正北
        public float Pitch { get; set; }//单位rad
        public float Yaw { get; set; }//单位rad
        #endregion

        #region AIR_DATA
        /// <summary>
        /// Static, so it is shared by all SimData instances: setting it through one record changes
        /// it for every reader.
        /// </summary>
        public static Component.GIS.AbsPos RefHomeLoc { get; set; }//参考地面原点
        public float SPress { get; set; }//静压
        public float DPress { get; set; }//差压测出来的速度，真实速度可能受到风的影响
        /// <summary>
        /// These failure flags are static as well, forming one global state across all records.
        /// </summary>
        public static bool IsGPSFail { get; set; }
        public static bool IsGPSLost { get; set; }
        public static bool IsBatFail { get; set; }

        #endregion

        /// <summary>
        /// Eight output channels; ChannelViewModel.Render writes only indices 0 to 3, and only when
        /// OutputOverride is true.
        /// </summary>
        public int[] OutputCh = new int[8];
        /// <summary>
        /// Set on every Render call, so it reflects the channel view's override switch as of the
        /// last render.
        /// </summary>
        public bool OutputOverride { get; set; }

        public uint TimeStamp { get; set; }
        public byte ActLocked { get; set; }
        public byte FlightMode { get; set; }
    }
}
