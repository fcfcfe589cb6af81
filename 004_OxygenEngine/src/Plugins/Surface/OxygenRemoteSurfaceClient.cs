/*
 * Turns local surface actions (button presses, fader moves, knob turns) into event packets sent
 * through the shared communication object, and turns received write packets into .NET events and
 * delegate calls for the UI. The TaskManager base repeatedly calls ExecuteDoWork once Initialize
 * has called Start. Each tick sends a heartbeat every 60 s and a refresh request every 5 s until a
 * fader (Connect17) write arrives. It then takes about half of the socket's surface input queue
 * and hands each packet in the surface categories to CommandReceived, which decodes the payload
 * and raises the matching event. After Dispose the socket is null, so every send and every tick
 * does nothing.
 */
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Communication;

namespace OxygenEngine.Plugins.Surface
{
	/// <summary>
	/// Runs as a TaskManager task; all outgoing traffic goes through SendPacket and all incoming
	/// traffic through ExecuteDoWork and CommandReceived.
	/// </summary>
	public class OxygenRemoteSurfaceClient : TaskManager
	{
		/// <summary>
		/// One object serves both directions: Send for outgoing packets and SurfaceInputQueue for
		/// received ones. Dispose sets it to null, and every method checks for null before using
		/// it.
		/// </summary>
		private OxygenEngine.Plugins.Communication.IOxygenCommunication socket;

		/// <summary>
		/// Incremented by SendHeartbeat just before each heartbeat packet is built; Initialize
		/// resets it to 0.
		/// </summary>
		public long HeartbeatCount { get; set; }
		/// <summary>
		/// Starts as DateTime.MinValue, so the first tick always finds the 60 s interval elapsed
		/// and sends a heartbeat at once.
		/// </summary>
		public DateTime HeartbeatTimeStamp { get; set; }
		/// <summary>
		/// For all channel delegates, index is the packet's Index field as received, with no range
		/// check.
		/// </summary>
		public delegate void SurfaceChannelButtonDelegate(int index, Color color, ButtonLedState ledState);
		public delegate void SurfaceMonitoringButtonDelegate(OxygenProtocolOutputFunction3000plusLed function, Color c, ButtonLedState ledState);
		public delegate void SurfaceBusVumeterDelegate(string busId, double levelL, double levelR);
		public delegate void SurfaceChannelLevelDelegate(int index, double leveldB);
		public delegate void SurfaceChannelRefreshDelegate(int index);
		public delegate void SurfaceChannelStateDelegate(int index, FaderChannelState channelState);
		public delegate void SurfaceChannelVumeterDelegate(int index, double levelL, double levelR);
		public delegate void SurfaceInputButtonDelegate(OxygenProtocolInputFunction function, Color c, ButtonLedState ledState);
		public delegate void SurfaceMonitoringLevelDelegate(MonitoringOutput monitoring, double leveldB);
		public delegate void SurfaceMonitoringMuteDelegate(MonitoringOutput monitoring, bool value);
		public delegate void SurfaceMonitoringCutDelegate(MonitoringOutput monitoring, bool value, CutAttLevel cutLevel);
		public delegate void SurfaceMonitoringCounterDelegate(OxygenProtocolIndexOutput monitoring, bool enabled, TimeSpan time);
		public delegate void SurfaceMonitoringOtherButtonDelegate(OxygenProtocolOtherFunction3000plusLed function, Color c, ButtonLedState ledState);
		public delegate void SurfaceVumeterSelectionDelegate(OxygenProtocolVumeterMultiSel signal, OxygenProtocolVumeterCrmSel crmSel);
		public delegate void SurfaceRefreshDelegate();


		public event SurfaceChannelButtonDelegate ButtonOnStartChange;
		public event SurfaceChannelButtonDelegate ButtonPFLChange;
		public event SurfaceChannelButtonDelegate FaderColorChange;
		public event SurfaceChannelButtonDelegate ButtonPGMChange;
		public event SurfaceChannelButtonDelegate ButtonSUBChange;
		public event SurfaceChannelButtonDelegate ButtonAUX1Change;
		public event SurfaceChannelButtonDelegate ButtonAUX2Change;
		public event SurfaceChannelButtonDelegate ButtonEQChange;
		public event SurfaceChannelButtonDelegate ButtonF1Change;
		public event SurfaceChannelButtonDelegate ButtonF2Change;
		public event SurfaceChannelButtonDelegate ButtonCHbChange;
		public event SurfaceChannelButtonDelegate ButtonSmartkeyChange;

		public event SurfaceChannelLevelDelegate FaderLevelChange;
		public event SurfaceChannelLevelDelegate GainLevelChange;

		public event SurfaceChannelRefreshDelegate ChannelRefreshRequest;
		public event SurfaceChannelRefreshDelegate ChannelRemoveRequest;
		public event SurfaceRefreshDelegate SourcesRefreshRequest;
		public event SurfaceRefreshDelegate LogoRefreshRequest;

		public event SurfaceChannelVumeterDelegate ChannelVumeterChange;
		public event SurfaceBusVumeterDelegate BusVumeterChange;

		public event SurfaceChannelStateDelegate ChannelStateChange;

		public event SurfaceMonitoringLevelDelegate MonitoringGainChange;

		/// <summary>
		/// These two and CounterMonitoringStudioOutputChange are public delegate fields, not
		/// events, so a subscriber that assigns with = replaces any earlier handler.
		/// </summary>
		public  SurfaceMonitoringButtonDelegate ButtonMonitoringControlRoomOutputChange;
		public  SurfaceMonitoringButtonDelegate ButtonMonitoringStudioOutputChange;

		public event SurfaceMonitoringMuteDelegate MonitoringMuteChange;
		public event SurfaceMonitoringCutDelegate MonitoringCutChange;
		public  SurfaceMonitoringCounterDelegate CounterMonitoringStudioOutputChange;
		public event SurfaceMonitoringOtherButtonDelegate ButtonTalkBackChange;
		public event SurfaceMonitoringOtherButtonDelegate ButtonSnapshotChange;
		public event SurfaceMonitoringButtonDelegate ButtonMultiVumeterChange;

		public event SurfaceVumeterSelectionDelegate MultiVumeterSelectionChange;

		public event SurfaceInputButtonDelegate ButtonBluetoothChange;
		public event SurfaceInputButtonDelegate ButtonTelephoneChange;

		/// <summary>
		/// Both intervals are in seconds, because they are compared with TimeSpan.TotalSeconds.
		/// </summary>
		private double intervalHeartbeat = 60.0;
		private double intervalRefreshOnConnect = 5.0;
		/// <summary>
		/// Cleared when a Connect17 write packet is received and set again by Initialize, so
		/// refresh requests repeat only until the remote side starts sending fader data.
		/// </summary>
		private bool refreshOnConnectEnable = true;

		/// <summary>
		/// MinValue makes the first refresh request go out on the first tick.
		/// </summary>
		private DateTime refreshTimeStamp = DateTime.MinValue;
		public OxygenRemoteSurfaceClient(IOxygenCommunication comm)
		{
			socket = comm;
			// Sets the period the TaskManager base uses between ExecuteDoWork calls.
			Interval = 1; //TaskManager internal interval
		}

		/// <summary>
		/// Does nothing when the task is already running, so a second call neither restarts the
		/// loop nor resets the counters.
		/// </summary>
		public void Initialize()
		{
			if (IsActive) return;
			Start(null);

			// The reset re-enables refresh requests, so after a restart the client again asks for
			// state every 5 s until fader data arrives.
			HeartbeatCount = 0;
			refreshOnConnectEnable = true;
		}

		/// <summary>
		/// Stops the worker before the socket is released. Any exception from socket.Dispose is
		/// swallowed, so Dispose itself does not throw for that step.
		/// </summary>
		public override void Dispose()
		{
			Stop();
			if (socket != null)
			{
				try { socket.Dispose(); }
				catch { }
				socket = null;
			}
		}

		//communication

		public void Heartbeat()
		{
			// Builds a surface_other Heartbeat event with PacketType none and a single 0 data
			// value.
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_other;
			packet.Index = 0;
			packet.Function = (short)OxygenProtocolOtherFunction.Heartbeat;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.none;
			packet.Data = new List<int>
			{
				0
			};
			SendPacket(packet);
		}
	
		/// <summary>
		/// Button senders use data value 1 for a press; the release methods below send 2 for the
		/// same function.
		/// </summary>
		public void ButtonPflPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.PFL;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		public void ButtonOnStartPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.OnStart;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		/// <summary>
		/// buttonFIndex 2 or above selects F2, and any other value, including 0 or negatives, stays
		/// on F1. For example, (3, 2) sends F2 for channel 3.
		/// </summary>
		public void ButtonFPress(int channelIndex, int buttonFIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.F1;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			if (buttonFIndex > 1) packet.Function = (short)OxygenProtocolChannelFunction.F2;
			SendPacket(packet);
		}

		/// <summary>
		/// Mirrors ButtonFPress with data value 2, so each press should be followed by a release
		/// with the same buttonFIndex.
		/// </summary>
		public void ButtonFReleased(int channelIndex, int buttonFIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.F1;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				2
			};
			if (buttonFIndex > 1) packet.Function = (short)OxygenProtocolChannelFunction.F2;
			SendPacket(packet);
		}

		/// <summary>
		/// Index is left at its default. The function code is counted from Snapshot1 with no range
		/// check: buttonIndex 1 gives Snapshot1 and 3 gives Snapshot1 + 2.
		/// </summary>
		public void ButtonSnapshotPress(int buttonIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_other;
			packet.Function = (short)(OxygenProtocolOtherFunction.Snapshot1 + buttonIndex - 1);
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		public void ButtonSnapshotRelease(int buttonIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_other;
			packet.Function = (short)(OxygenProtocolOtherFunction.Snapshot1 + buttonIndex - 1);
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				2
			};
			SendPacket(packet);
		}

		/// <summary>
		/// The level is multiplied by 1000 and truncated toward zero to fit the int payload;
		/// -12.3456 becomes -12345. CommandReceived divides received slider values by 1000 in the
		/// same way.
		/// </summary>
		public void FaderLevelChanged(int index, double value)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)index;
			packet.Function = (short)OxygenProtocolChannelFunction.Connect17;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.slider;
			packet.Data = new List<int>
			{
				(int)(value * 1000)
			};
			SendPacket(packet);
		}


		/// <summary>
		/// Same layout as the other channel buttons, with function Aux1 and press value 1.
		/// </summary>
		public void ButtonAux1Press(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.Aux1;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		public void ButtonAux2Press(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.Aux2;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		/// <summary>
		/// The SUB button maps to function PGM2, and received PGM2 writes raise ButtonSUBChange.
		/// </summary>
		public void ButtonSubPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.PGM2;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		/// <summary>
		/// The PGM button maps to function PGM1, matching ButtonPGMChange on the receive side.
		/// </summary>
		public void ButtonPgmPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.PGM1;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		/// <summary>
		/// Uses function OnOff with data value 2; received OnOff writes raise ButtonEQChange.
		/// </summary>
		public void ChannelEqButtonPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.OnOff;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				2
			};
			SendPacket(packet);
		}

		/// <summary>
		/// One encoder step is sent as function LeftRight with data 0. KnobChannelGainRight differs
		/// only in using UpDown, so the direction is carried by the function code.
		/// </summary>
		public void KnobChannelGainLeft(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.LeftRight;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.encoder;
			packet.Data = new List<int>
			{
				0
			};
			SendPacket(packet);
		}

		public void KnobChannelGainRight(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.UpDown;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.encoder;
			packet.Data = new List<int>
			{
				0
			};
			SendPacket(packet);
		}
		/// <summary>
		/// The gain value uses the same ×1000 truncation as the fader, for example 3.5 becomes
		/// 3500. Received SinglePressure packets are divided by 1000 into GainLevelChange.
		/// </summary>
		public void KnobChannelGainValue(int channelIndex, double value)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.SinglePressure;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.encoder;
			packet.Data = new List<int>
			{
				 (int)(value*1000)
			};
			SendPacket(packet);
		}

		/// <summary>
		/// Unlike the other senders, this one assigns no Data, so the packet carries whatever
		/// OxygenPacket holds by default.
		/// </summary>
		public void KnobChannelGainPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.Push;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.encoder;
			SendPacket(packet);
		}

		/// <summary>
		/// The ChB button uses function ChB with press value 1; received ChB writes raise
		/// ButtonCHbChange.
		/// </summary>
		public void ChBPress(int channelIndex)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_channel;
			packet.Index = (short)channelIndex;
			packet.Function = (short)OxygenProtocolChannelFunction.ChB;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}


		/// <summary>
		/// The caller chooses both the output (sent as Index) and the button function.
		/// MonitoringMutePress builds an identical packet.
		/// </summary>
		public void MonitoringButtonPress(OxygenProtocolIndexOutput monitoring, OxygenProtocolOutputFunction3000plusButton function)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_output;
			packet.Index = (short)monitoring;
			packet.Function = (short)function;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}

		public void MonitoringMutePress(OxygenProtocolIndexOutput monitoring, OxygenProtocolOutputFunction3000plusButton function)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_output;
			packet.Index = (short)monitoring;
			packet.Function = (short)function;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		/// <summary>
		/// gainValue is sent unscaled as an encoder value, unlike the ×1000 fader and knob levels.
		/// </summary>
		public void MonitoringGainSet(OxygenProtocolIndexOutput monitoring,OxygenProtocolOutputFunction function, int gainValue)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_output;
			packet.Index = (short)monitoring;
			packet.Function = (short)function;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.encoder;
			packet.Data = new List<int>
			{
				gainValue
			};
			SendPacket(packet);
		}

		/// <summary>
		/// Index is left at its default; only function MultiVumeter and press value 1 are set.
		/// </summary>
		public void MultiVumeterButtonPress()
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_other;
			packet.Function = (short)OxygenProtocolOtherFunction.MultiVumeter;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}

		/// <summary>
		/// Only tbIndex 1 to 4 is sent; other values return without sending. The function is
		/// counted from ButtonTB1, so 2 gives ButtonTB1 + 1. The packet goes in category
		/// surface_output with Index 1.
		/// </summary>
		public void TalkBackButtonPress(int tbIndex)
		{
			if (tbIndex < 1) return;
			if (tbIndex > 4) return;
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_output;
			packet.Index = 1;
			packet.Function = (short)(OxygenProtocolOtherFunction.ButtonTB1 + tbIndex - 1);
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}
		/// <summary>
		/// Release counterpart of TalkBackButtonPress, with the same 1 to 4 guard and data value 2.
		/// </summary>
		public void TalkBackButtonRelease(int tbIndex)
		{
			if (tbIndex < 1) return;
			if (tbIndex > 4) return;
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_output;
			packet.Index = 1;
			packet.Function = (short)(OxygenProtocolOtherFunction.ButtonTB1 + tbIndex - 1);
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				2
			};
			SendPacket(packet);
		}
		/// <summary>
		/// The caller's index is sent directly as the function code, with Index fixed at 1. On the
		/// receive side, smart key writes pass the function back as the index.
		/// </summary>
		public void SmartKeyPress(int index)
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_other;
			packet.Index = 1;
			packet.Function = (short)index;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}

		/// <summary>
		/// Sent in category surface_input with Index 0 and data value 2; TelephonePress has the
		/// same layout with function Phone.
		/// </summary>
		public void BluetoothPress()
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_input;
			packet.Index = 0;
			packet.Function = (short)OxygenProtocolInputFunction.Bluetooth;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				2
			};
			SendPacket(packet);
		}

		public void TelephonePress()
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_input;
			packet.Index = 0;
			packet.Function = (short)OxygenProtocolInputFunction.Phone;
			packet.Subfunction = 0;
			packet.PacketType = OxygenProtocolType.button;
			packet.Data = new List<int>
			{
				2
			};
			SendPacket(packet);
		}


		/// <summary>
		/// Only command, category, function and one data value are set. Index, Subfunction and
		/// PacketType keep their defaults. Called every 5 s by SendRefreshRequest while
		/// refreshOnConnectEnable is true.
		/// </summary>
		public void SendRefreshPacket()
		{
			OxygenPacket packet = new OxygenPacket();
			packet.Command = OxygenProtocolCommand.event_;
			packet.Category = OxygenProtocolCategory.surface_other;
			packet.Function = (short)OxygenProtocolOtherFunction.RefreshSelectState;
			packet.Data = new List<int>
			{
				1
			};
			SendPacket(packet);
		}

		/// <summary>
		/// Runs once per TaskManager tick. The periodic sends come before the queue is read, so
		/// they go out on time even when no packets arrive.
		/// </summary>
		protected override void ExecuteDoWork(object o)
		{
			if (socket == null) return;

			SendHeartbeat();
			SendRefreshRequest();

			// The count is read once, so packets that arrive during this tick are left for later
			// ticks.
			int toDequeue = socket?.SurfaceInputQueue.Count ?? 0;
			if (toDequeue < 0) return;

			// Takes half the backlog plus one per tick. For example, 10 queued packets give 6
			// attempts, and an empty queue gives 1 attempt that simply fails, so a large backlog
			// is spread over several ticks.
			int toDequeueWithMargin = toDequeue / 2 + 1;

			for (int i = 0; i < toDequeueWithMargin; i++)
			{
				// Dispose can null the socket while this loop is running, so it is checked again
				// before each dequeue.
				if (socket == null) return;
				// TryDequeue can come back empty if another consumer took the item first; that
				// attempt is skipped.
				bool result = socket.SurfaceInputQueue.TryDequeue(out OxygenPacket packetRX);
				if (result == false) continue; // no item was available (to avoid race conditions)

				if (packetRX == null) continue;
				// Only categories from surface_channel to surface_other in enum order reach
				// CommandReceived; all others are dropped unprocessed.
				if (packetRX.Category < OxygenEngine.Plugins.OxygenProtocolCategory.surface_channel) continue;
				if (packetRX.Category > OxygenEngine.Plugins.OxygenProtocolCategory.surface_other) continue;

				CommandReceived(packetRX);
			}
		}

		private void SendHeartbeat()
		{
			if (socket == null) return;

			// Sends at most one heartbeat per intervalHeartbeat seconds, measured on
			// MonotonicClock.
			if (MonotonicClock.UtcNow.Subtract(HeartbeatTimeStamp).TotalSeconds < intervalHeartbeat)
				return;
			// The count and timestamp are updated before sending, so a heartbeat lost in Send
			// still counts and resets the timer.
			HeartbeatCount += 1;
			HeartbeatTimeStamp = MonotonicClock.UtcNow;
			Heartbeat();
		}

		private void SendRefreshRequest()
		{
			if (socket == null) return;
			// Stops for good once a Connect17 write has cleared the flag, until Initialize sets it
			// again.
			if (refreshOnConnectEnable == false) return;
			
			// Repeats every intervalRefreshOnConnect seconds; the timestamp is set before sending,
			// as with the heartbeat.
			if (MonotonicClock.UtcNow.Subtract(refreshTimeStamp).TotalSeconds < intervalRefreshOnConnect)
				return;
			refreshTimeStamp = MonotonicClock.UtcNow;
			SendRefreshPacket();
		}

		/// <summary>
		/// Works in two phases. First it decodes the payload by PacketType into a colour and LED
		/// state, a level, or a left/right vu pair. Then it picks the event by command, category
		/// and function. Values the first phase did not set stay at black/off/0.
		/// </summary>
		private void CommandReceived(OxygenPacket packet)
		{
			// vu_meter packets are not written to the verbose log.
			if (packet.PacketType != OxygenProtocolType.vu_meter)
				EngineLogger.AddLog(ENUM_LogType.verbose, "Oxygen3000DRemoteSurfaceClient received packet: " + packet.ToString());

			Color c = default(Color);
			ButtonLedState ledState = ButtonLedState.off;
			double levelChannel = 0;
			double vuChannelL = 0;
			double vuChannelR = 0;
			// Data[0] packs red in the low byte, green in the next, blue in the next, and the LED
			// mode in the top byte. Each colour is scaled and capped at 255. For example,
			// 0x01102030 gives r=48·2=96, g=32·2=64, b=16·2=32 and mode 1 (blink).
			if ((packet.PacketType == OxygenProtocolType.rgb_led) && (packet.Data.Count > 0))
			{
				// Fader colours (surface_channel with Connect17) use a factor of 6.67 instead of
				// 2. A byte of 48 then gives 320, which the cap turns into 255.
				double correctionFactor = 2;
				if (packet.Category == OxygenProtocolCategory.surface_channel) if(packet.Function == (int)OxygenProtocolChannelFunction.Connect17)
					correctionFactor = 6.666666666666667;
				int r = (int)((packet.Data[0] & 0xFF) * correctionFactor);
				if (r > 255) r = 255;
				int g = (int)(((packet.Data[0] >> 8) & 0xFF)* correctionFactor);
				if (g > 255) g = 255;
				int b = (int)(((packet.Data[0] >> 16) & 0xFF) * correctionFactor);
				if (b > 255) b = 255;
				c = Color.FromArgb(r, g, b);
				// Mode 1 means blink, 2 means fast blink, and any other value means steady on.
				int ledSetup = (packet.Data[0] >> 24) & 0xFF;
				// An all-zero colour leaves the state off whatever the mode byte says.
				if ((r+g+b)!=0)
				{
				if (ledSetup == 1)
					ledState = ButtonLedState.blink;
				else if (ledSetup == 2)
					ledState = ButtonLedState.blink_fast;
				else ledState = ButtonLedState.on;
				}
			}
			else if ((packet.PacketType == OxygenProtocolType.slider || packet.Function == (int)OxygenProtocolChannelFunction.SinglePressure || packet.Function == (int)OxygenProtocolChannelFunction.SendState) && (packet.Data.Count > 0))
			{
				// Reached for slider packets or for SinglePressure/SendState function codes of any
				// type. Data[0] of -12345 becomes -12.345.
				levelChannel = (double)packet.Data[0] / 1000.0;
			}
			else if ((packet.PacketType == OxygenProtocolType.dsp_log_data) && (packet.Data.Count > 1))
			{
				// The vu pair needs at least two values, each divided by 1000 like the levels.
				vuChannelL = (double)packet.Data[0] / 1000.0;
				vuChannelR = (double)packet.Data[1] / 1000.0;
			}

			// Only write commands raise events; packets with other commands are decoded and then
			// ignored.
			if (packet.Command == OxygenProtocolCommand.write)
			{
				if (packet.Category == OxygenProtocolCategory.surface_channel)
				{
					// Channel writes are matched on the function code, and the packet Index is
					// passed through as the channel index.
					if (packet.Function == (int)OxygenProtocolChannelFunction.OnStart)
						ButtonOnStartChange?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.PFL)
						ButtonPFLChange?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.PGM1)
						ButtonPGMChange?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.PGM2)
						ButtonSUBChange?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.Aux1)
						ButtonAUX1Change?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.Aux2)
						ButtonAUX2Change?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.F1)
						ButtonF1Change?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.OnOff)
						ButtonEQChange?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.F2)
						ButtonF2Change?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.ChB)
						ButtonCHbChange?.Invoke(packet.Index, c, ledState);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.Connect17)
					{
						// The first fader write marks the remote state as received, so
						// SendRefreshRequest stops sending.
						refreshOnConnectEnable = false; // ignore send refresh when we are receiving this message
						if (packet.PacketType == OxygenProtocolType.rgb_led)
							FaderColorChange?.Invoke(packet.Index, c, ledState);
						else if (packet.PacketType == OxygenProtocolType.slider)
							FaderLevelChange?.Invoke(packet.Index, levelChannel);
					}
					else if (packet.Function == (int)OxygenProtocolChannelFunction.SinglePressure)
						GainLevelChange?.Invoke(packet.Index, levelChannel);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.VuChannel)
						ChannelVumeterChange?.Invoke(packet.Index, vuChannelL, vuChannelR);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.SendState)
						ChannelRefreshRequest?.Invoke(packet.Index);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.ChannelRemoved)
						ChannelRemoveRequest?.Invoke(packet.Index);
					else if (packet.Function == (int)OxygenProtocolChannelFunction.Receive17 && packet.Data.Count>0)
						ChannelStateChange?.Invoke(packet.Index, (FaderChannelState)packet.Data[0]);

				} 
				else 
				if (packet.Category == OxygenProtocolCategory.surface_input)
				{
					// Input SendState asks listeners to refresh sources. Bluetooth and Phone
					// writes pass their function, colour and LED state through.
					if (packet.Function == (int)OxygenProtocolInputFunction.SendState)
						SourcesRefreshRequest?.Invoke();
					else if (packet.Function == (int)OxygenProtocolInputFunction.Bluetooth)
						ButtonBluetoothChange?.Invoke((OxygenProtocolInputFunction)packet.Function, c, ledState);
					else if (packet.Function == (int)OxygenProtocolInputFunction.Phone)
						ButtonTelephoneChange?.Invoke((OxygenProtocolInputFunction)packet.Function, c, ledState);
				}
				else 
				if (packet.Category == OxygenProtocolCategory.surface_output)
				{
					//monitoring function
					if (packet.Function == (int)OxygenProtocolOutputFunction.VuCrm)
					{
						// The VuCrm function carries two kinds of data. Log vu data raises
						// BusVumeterChange, with the bus id taken from the description of Index as
						// a multi-select value. Any other type is read as a selection: Data[0] is
						// the multi signal and Data[1] is the CRM selection, defaulting to a when
						// absent.
						if (packet.PacketType == OxygenProtocolType.dsp_log_data)
							BusVumeterChange?.Invoke(EnumHelper.GetDescription((OxygenProtocolVumeterMultiSel)packet.Index), vuChannelL, vuChannelR);
						else
							MultiVumeterSelectionChange?.Invoke((OxygenProtocolVumeterMultiSel)packet.Data[0], packet.Data.Count > 1? (OxygenProtocolVumeterCrmSel)packet.Data[1]: OxygenProtocolVumeterCrmSel.a);
					}
					else
					if (packet.Function == (int)OxygenProtocolOutputFunction.SendState || packet.Function == (int)OxygenProtocolOutputFunction.SendState2 ||
						(packet.Function >= (int)OxygenProtocolOutputFunction.Aux1 && packet.Function <= (int)OxygenProtocolOutputFunction.PGM2))
					{
						// Output SendState, SendState2 and every function from Aux1 to PGM2 in
						// enum order are routed by Index. Control room and studio each have their
						// own delegate, and any other Index is ignored.
						if (packet.Index == (int)OxygenProtocolIndexOutput.ControlRoom)
						{ // control room
							ButtonMonitoringControlRoomOutputChange?.Invoke((OxygenProtocolOutputFunction3000plusLed)packet.Function, c, ledState);
						}
						else if (packet.Index == (int)OxygenProtocolIndexOutput.Studio)
						{ // studio
							ButtonMonitoringStudioOutputChange?.Invoke((OxygenProtocolOutputFunction3000plusLed)packet.Function, c, ledState);
						}
					}
					else if (packet.Function == (int)OxygenProtocolOutputFunction.SendLevel)
						MonitoringGainChange?.Invoke((MonitoringOutput)packet.Subfunction, levelChannel);
					else if (packet.Function == (int)OxygenProtocolOutputFunction.SendMuteCut && packet.Data.Count > 0)
					{
						// A negative value means the status is not present. Otherwise, any
						// positive value means muted or cut. Cut is reported only when a third
						// value supplies the attenuation level.
						if (packet.Data[0] >= 0) // mute status available
							MonitoringMuteChange?.Invoke((MonitoringOutput)packet.Subfunction, packet.Data[0] > 0);
						if (packet.Data.Count > 2 && packet.Data[1] >= 0) // cut status available
							MonitoringCutChange?.Invoke((MonitoringOutput)packet.Subfunction, packet.Data[1] > 0, (CutAttLevel)packet.Data[2]);
					}
				}
				else if (packet.Category == OxygenProtocolCategory.surface_other)
				{
					// snapshot
					if (packet.Function >= (int)OxygenProtocolOtherFunction3000plusLed.Snapshot1 && packet.Function <= (int)OxygenProtocolOtherFunction3000plusLed.Snapshot4)
						ButtonSnapshotChange?.Invoke((OxygenProtocolOtherFunction3000plusLed)packet.Function, c, ledState);
					else if (packet.Function >= (int)OxygenProtocolOtherFunction.Talkback1 && packet.Function <= (int)OxygenProtocolOtherFunction.Talkback4)
						ButtonTalkBackChange?.Invoke((OxygenProtocolOtherFunction3000plusLed)packet.Function, c, ledState);
					else if (packet.Function == (int)OxygenProtocolOtherFunction.CounterTimeout)
					{
						// Data[0] nonzero means enabled. With at least four values, Data[1],
						// Data[2] and Data[3] are minutes, seconds and milliseconds; for example
						// 2, 30, 500 gives 2 min 30.5 s. Otherwise the time is zero.
						bool enabledOption = packet.Data.Count > 0 ? Convert.ToBoolean(packet.Data[0]):false;
						TimeSpan timeOption = TimeSpan.Zero;
						if (packet.Data.Count > 3)
							timeOption = new TimeSpan(0, 0, packet.Data[1], packet.Data[2], packet.Data[3]);
						// counter
						CounterMonitoringStudioOutputChange?.Invoke((OxygenProtocolIndexOutput)packet.Index, enabledOption, timeOption);
					}
					else if (packet.Function == (int)OxygenProtocolOtherFunction.RefreshLogoRequest)
						LogoRefreshRequest?.Invoke();
					else if (packet.Index == (int)OxygenProtocolIndexPadSmartkey.SmartKey1)
						ButtonSmartkeyChange?.Invoke(packet.Function, c, ledState);
				}
			}
		}

		/// <summary>
		/// Every sender ends here; after Dispose the packet is silently dropped.
		/// </summary>
		private void SendPacket(OxygenPacket packet)
		{
			if (socket == null) return;
			socket.Send(packet, true);
		}
	}
}
