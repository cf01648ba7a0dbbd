// Stand-in for the real-time data server, which can't be had here: it publishes an IKJADataPublisher
// for one mine and group, on the remoting object name and server port that the database gives
// (KJARemotingInfo), and broadcasts each reading typed on its input:
//     SensorCode Value [State]     (State: 实时值传送 when none is given, none for -)
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using IXVOTEC.MSRP.KJACommon;
using IXVOTEC.MSRP.KJASystemInfo;

namespace KJADataServer
{
    public class KJADataPublisher : MarshalByRefObject, IKJADataPublisher
    {
        public event BroadCastEventHandler On_KJARealDataReleasetEvent;

        /// <summary>
        /// Raises the event to each subscriber; one that can't be reached is dropped.
        /// </summary>
        public void FunBroadCast(Hashtable SensorValueCol)
        {
            if (On_KJARealDataReleasetEvent == null) { return; }
            foreach (BroadCastEventHandler _Handler in On_KJARealDataReleasetEvent.GetInvocationList())
            {
                try
                {
                    _Handler(SensorValueCol);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("subscriber dropped: " + ex.Message);
                    On_KJARealDataReleasetEvent -= _Handler;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            KJARemotingInfo _RemotingInfo = new KJARemotingInfo(new KJAToMSRPSdeDBConnectInfo(args[0], args[1]));
            BinaryServerFormatterSinkProvider _ServerSink = new BinaryServerFormatterSinkProvider();
            _ServerSink.TypeFilterLevel = TypeFilterLevel.Full;
            IDictionary _Settings = new Hashtable();
            _Settings["port"] = _RemotingInfo.ProRemotingServerPort;
            ChannelServices.RegisterChannel(new TcpChannel(_Settings, new BinaryClientFormatterSinkProvider(), _ServerSink), false);
            KJADataPublisher _Publisher = new KJADataPublisher();
            RemotingServices.Marshal(_Publisher, _RemotingInfo.ProRemotingObjName);
            Console.WriteLine("publishing " + _RemotingInfo.ProRemotingObjName + " on port " + _RemotingInfo.ProRemotingServerPort + "; type: SensorCode Value [State]");

            string _Line;
            while ((_Line = Console.ReadLine()) != null)
            {
                string[] _Parts = _Line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                float _Value;
                if (_Parts.Length < 2 || !float.TryParse(_Parts[1], out _Value))
                {
                    Console.Error.WriteLine("expected: SensorCode Value [State]");
                    continue;
                }
                KJSensorValueInfo _ValueInfo = new KJSensorValueInfo();
                _ValueInfo.RecTimeValue = DateTime.Now;
                _ValueInfo.RealDataValue = _Value;
                _ValueInfo.ProOperValue = _Parts.Length < 3 ? "实时值传送" : (_Parts[2] == "-" ? null : _Parts[2]);
                Hashtable _SensorValueCol = new Hashtable();
                _SensorValueCol[_Parts[0]] = _ValueInfo;
                _Publisher.FunBroadCast(_SensorValueCol);
                Console.WriteLine("sent");
            }
        }
    }
}
