/*
 * Maps four SQL Server tables (call requests, stations, nodes and connections) to LINQ to SQL
 * entity classes and keeps both ends of every relation in step in memory. Each reference property
 * on the child side (a CallRequest's two stations, a Connection's two stations, a Station's node)
 * also updates the matching EntitySet on the parent side and copies the parent's key into the
 * child's foreign key field. Each EntitySet on the parent side calls back into that reference
 * property through its attach and detach callbacks. Every setter raises PropertyChanging before it
 * writes a field and PropertyChanged after, so a listening DataContext can track each change.
 */
#pragma warning disable 1591

namespace Syririx.AlphaCom.Data.State.MSSQL
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	/// <summary>
	/// Row of dbo.CallRequests that points at two rows of dbo.Stations, one through SendingID and
	/// one through ReceivingID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.CallRequests")]
	public class CallRequest : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name serves every PropertyChanging event of
		/// this class, so listeners learn that the entity is about to change but not which
		/// property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _CallRequestID;
		
		private int _MailTag;
		
		private int _SendingID;
		
		private int _ReceivingID;
		
		private System.DateTime _TimeStamp;
		
		private byte _Pri;
		
		private byte _Pos;
		
		private byte _Length;
		
		private string _Text;
		
		private byte _HandleStatus;
		
		/// <summary>
		/// Holds the Station behind SendingID once it is loaded or assigned; while it holds one,
		/// SendingID may no longer be changed directly.
		/// </summary>
		private EntityRef<Station> _SendingStation;
		
		private EntityRef<Station> _ReceivingStation;
		
		public CallRequest()
		{
			// A default EntityRef has no loaded or assigned value, so the foreign key properties
			// can be set freely on a new object until a station is attached.
			this._SendingStation = default(EntityRef<Station>);
			this._ReceivingStation = default(EntityRef<Station>);
		}
		
		/// <summary>
		/// The database fills this identity column on insert and AutoSync.OnInsert copies the new
		/// value back into the object, so it stays 0 on a new object until it is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CallRequestID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int CallRequestID
		{
			get
			{
				return this._CallRequestID;
			}
			set
			{
				if ((this._CallRequestID != value))
				{
					this.SendPropertyChanging();
					this._CallRequestID = value;
					this.SendPropertyChanged("CallRequestID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MailTag", DbType="Int NOT NULL")]
		public int MailTag
		{
			get
			{
				return this._MailTag;
			}
			set
			{
				if ((this._MailTag != value))
				{
					this.SendPropertyChanging();
					this._MailTag = value;
					this.SendPropertyChanged("MailTag");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendingID", DbType="Int NOT NULL")]
		public int SendingID
		{
			get
			{
				return this._SendingID;
			}
			set
			{
				if ((this._SendingID != value))
				{
					// Once the station reference is loaded or assigned, a direct key change would
					// make the key and the reference disagree, so it throws; setting the same
					// value passes because the inequality check runs first.
					if (this._SendingStation.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SendingID = value;
					this.SendPropertyChanged("SendingID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceivingID", DbType="Int NOT NULL")]
		public int ReceivingID
		{
			get
			{
				return this._ReceivingID;
			}
			set
			{
				if ((this._ReceivingID != value))
				{
					if (this._ReceivingStation.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ReceivingID = value;
					this.SendPropertyChanged("ReceivingID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeStamp", DbType="DateTime NOT NULL")]
		public System.DateTime TimeStamp
		{
			get
			{
				return this._TimeStamp;
			}
			set
			{
				if ((this._TimeStamp != value))
				{
					this.SendPropertyChanging();
					this._TimeStamp = value;
					this.SendPropertyChanged("TimeStamp");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pri", DbType="TinyInt NOT NULL")]
		public byte Pri
		{
			get
			{
				return this._Pri;
			}
			set
			{
				if ((this._Pri != value))
				{
					this.SendPropertyChanging();
					this._Pri = value;
					this.SendPropertyChanged("Pri");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pos", DbType="TinyInt NOT NULL")]
		public byte Pos
		{
			get
			{
				return this._Pos;
			}
			set
			{
				if ((this._Pos != value))
				{
					this.SendPropertyChanging();
					this._Pos = value;
					this.SendPropertyChanged("Pos");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Length", DbType="TinyInt NOT NULL")]
		public byte Length
		{
			get
			{
				return this._Length;
			}
			set
			{
				if ((this._Length != value))
				{
					this.SendPropertyChanging();
					this._Length = value;
					this.SendPropertyChanged("Length");
				}
			}
		}
		
		/// <summary>
		/// Maps a non-null NVarChar(30) column; a null or longer string is not caught here and only
		/// fails when the row is written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Text", DbType="NVarChar(30) NOT NULL", CanBeNull=false)]
		public string Text
		{
			get
			{
				return this._Text;
			}
			set
			{
				if ((this._Text != value))
				{
					this.SendPropertyChanging();
					this._Text = value;
					this.SendPropertyChanged("Text");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this column out of the optimistic concurrency check, so a
		/// concurrent change to it alone does not make an update fail with a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HandleStatus", DbType="TinyInt NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public byte HandleStatus
		{
			get
			{
				return this._HandleStatus;
			}
			set
			{
				if ((this._HandleStatus != value))
				{
					this.SendPropertyChanging();
					this._HandleStatus = value;
					this.SendPropertyChanged("HandleStatus");
				}
			}
		}
		
		/// <summary>
		/// The association name must match the one on Station.SendingCallRequest, which is how the
		/// two sides are paired; the second relation to the same table uses the name with a
		/// trailing 1.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_CallRequest", Storage="_SendingStation", ThisKey="SendingID", OtherKey="StationID", IsForeignKey=true)]
		public Station SendingStation
		{
			get
			{
				return this._SendingStation.Entity;
			}
			set
			{
				Station previousValue = this._SendingStation.Entity;
				// Also runs when the value is unchanged but the reference was never loaded or
				// assigned, so a first assignment of null still marks the reference assigned and
				// resets the key to 0.
				if (((previousValue != value) 
							|| (this._SendingStation.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the reference before Remove matters: Remove runs the station's
						// detach callback, which sets this property to null again, and that nested
						// call finds previous and new value equal and stops instead of recursing.
						this._SendingStation.Entity = null;
						previousValue.SendingCallRequest.Remove(this);
					}
					// The new station is stored before Add for the same reason: Add runs
					// attach_SendingCallRequest, which sets this property back to the same
					// station, and that nested call does nothing.
					this._SendingStation.Entity = value;
					if ((value != null))
					{
						value.SendingCallRequest.Add(this);
						// The key is written to the field, not through SendingID, so the foreign
						// key guard is skipped and no SendingID change event fires; a station with
						// StationID 17 leaves SendingID at 17.
						this._SendingID = value.StationID;
					}
					else
					{
						// Removing the station resets the key to 0 rather than keeping the old
						// station's ID.
						this._SendingID = default(int);
					}
					this.SendPropertyChanged("SendingStation");
				}
			}
		}
		
		/// <summary>
		/// Second relation to dbo.Stations, paired by name with Station.RecivingCallRequest; it
		/// follows the same order of steps as SendingStation.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_CallRequest1", Storage="_ReceivingStation", ThisKey="ReceivingID", OtherKey="StationID", IsForeignKey=true)]
		public Station ReceivingStation
		{
			get
			{
				return this._ReceivingStation.Entity;
			}
			set
			{
				Station previousValue = this._ReceivingStation.Entity;
				if (((previousValue != value) 
							|| (this._ReceivingStation.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ReceivingStation.Entity = null;
						previousValue.RecivingCallRequest.Remove(this);
					}
					this._ReceivingStation.Entity = value;
					if ((value != null))
					{
						value.RecivingCallRequest.Add(this);
						this._ReceivingID = value.StationID;
					}
					else
					{
						this._ReceivingID = default(int);
					}
					this.SendPropertyChanged("ReceivingStation");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before a field is written, so a listener can copy the original values while they
		/// are still in place.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, each call builds new event arguments that carry the name of
		/// the property that changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Row of dbo.Stations; it owns the parent side of both call request relations and both
	/// connection relations, and is the child side of its node relation.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Stations")]
	public class Station : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _StationID;
		
		private byte _NodeNumber;
		
		private string _DirectoryNumber;
		
		private string _Text;
		
		private byte _LineState;
		
		private short _StateBitMap;
		
		private byte _UDPBitMap;
		
		private short _RCIBitMap;
		
		private short _RCOBitMap;
		
		private System.Nullable<short> _HandleStatus;
		
		/// <summary>
		/// Each EntitySet below is the parent side of one relation, and its attach and detach
		/// callbacks keep the reference on the other side in step.
		/// </summary>
		private EntitySet<CallRequest> _SendingCallRequest;
		
		private EntitySet<CallRequest> _RecivingCallRequest;
		
		private EntitySet<Connection> _ConnectionsA;
		
		private EntitySet<Connection> _ConnectionsB;
		
		private EntityRef<AlphaComNode> _AlphaComNode;

		public Station()
		{
			// The callbacks are wired here once, and the set properties keep these instances, so
			// the back-references are maintained for the whole life of the object.
			this._SendingCallRequest = new EntitySet<CallRequest>(new Action<CallRequest>(this.attach_SendingCallRequest), new Action<CallRequest>(this.detach_SendingCallRequest));
			this._RecivingCallRequest = new EntitySet<CallRequest>(new Action<CallRequest>(this.attach_RecivingCallRequest), new Action<CallRequest>(this.detach_RecivingCallRequest));
			this._ConnectionsA = new EntitySet<Connection>(new Action<Connection>(this.attach_ConnectionsA), new Action<Connection>(this.detach_ConnectionsA));
			this._ConnectionsB = new EntitySet<Connection>(new Action<Connection>(this.attach_ConnectionsB), new Action<Connection>(this.detach_ConnectionsB));
			// The node reference starts with no loaded or assigned value, so NodeNumber can be set
			// directly until a node is attached.
			this._AlphaComNode = default(EntityRef<AlphaComNode>);
		}
		
		/// <summary>
		/// Unlike the identity keys of CallRequest and Connection, this key is not generated by the
		/// database, so the caller must set it before insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StationID", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int StationID
		{
			get
			{
				return this._StationID;
			}
			set
			{
				if ((this._StationID != value))
				{
					this.SendPropertyChanging();
					this._StationID = value;
					this.SendPropertyChanged("StationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeNumber", DbType="TinyInt NOT NULL")]
		public byte NodeNumber
		{
			get
			{
				return this._NodeNumber;
			}
			set
			{
				if ((this._NodeNumber != value))
				{
					// Once a node is loaded or assigned, NodeNumber can only change through the
					// AlphaComNode property, which copies the node's ID.
					if (this._AlphaComNode.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._NodeNumber = value;
					this.SendPropertyChanged("NodeNumber");
				}
			}
		}
		
		/// <summary>
		/// SQL Server pads a fixed-length Char(10) value with trailing spaces, so a shorter number
		/// read back can differ from the string that was written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DirectoryNumber", DbType="Char(10) NOT NULL", CanBeNull=false)]
		public string DirectoryNumber
		{
			get
			{
				return this._DirectoryNumber;
			}
			set
			{
				if ((this._DirectoryNumber != value))
				{
					this.SendPropertyChanging();
					this._DirectoryNumber = value;
					this.SendPropertyChanged("DirectoryNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Text", DbType="NVarChar(30) NOT NULL", CanBeNull=false)]
		public string Text
		{
			get
			{
				return this._Text;
			}
			set
			{
				if ((this._Text != value))
				{
					this.SendPropertyChanging();
					this._Text = value;
					this.SendPropertyChanged("Text");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LineState", DbType="TinyInt NOT NULL")]
		public byte LineState
		{
			get
			{
				return this._LineState;
			}
			set
			{
				if ((this._LineState != value))
				{
					this.SendPropertyChanging();
					this._LineState = value;
					this.SendPropertyChanged("LineState");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StateBitMap", DbType="SmallInt NOT NULL")]
		public short StateBitMap
		{
			get
			{
				return this._StateBitMap;
			}
			set
			{
				if ((this._StateBitMap != value))
				{
					this.SendPropertyChanging();
					this._StateBitMap = value;
					this.SendPropertyChanged("StateBitMap");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UDPBitMap", DbType="TinyInt NOT NULL")]
		public byte UDPBitMap
		{
			get
			{
				return this._UDPBitMap;
			}
			set
			{
				if ((this._UDPBitMap != value))
				{
					this.SendPropertyChanging();
					this._UDPBitMap = value;
					this.SendPropertyChanged("UDPBitMap");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RCIBitMap", DbType="SmallInt NOT NULL")]
		public short RCIBitMap
		{
			get
			{
				return this._RCIBitMap;
			}
			set
			{
				if ((this._RCIBitMap != value))
				{
					this.SendPropertyChanging();
					this._RCIBitMap = value;
					this.SendPropertyChanged("RCIBitMap");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RCOBitMap", DbType="SmallInt NOT NULL")]
		public short RCOBitMap
		{
			get
			{
				return this._RCOBitMap;
			}
			set
			{
				if ((this._RCOBitMap != value))
				{
					this.SendPropertyChanging();
					this._RCOBitMap = value;
					this.SendPropertyChanged("RCOBitMap");
				}
			}
		}
		
		/// <summary>
		/// Lifted comparison of nullable shorts: null compared with null counts as equal, so
		/// assigning null twice raises no events, while null to 0 does raise them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HandleStatus", DbType="SmallInt")]
		public System.Nullable<short> HandleStatus
		{
			get
			{
				return this._HandleStatus;
			}
			set
			{
				if ((this._HandleStatus != value))
				{
					this.SendPropertyChanging();
					this._HandleStatus = value;
					this.SendPropertyChanged("HandleStatus");
				}
			}
		}
		
		/// <summary>
		/// Assign keeps the existing EntitySet and its callbacks and only replaces its contents;
		/// the association name matches CallRequest.SendingStation.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_CallRequest", Storage="_SendingCallRequest", ThisKey="StationID", OtherKey="SendingID")]
		public EntitySet<CallRequest> SendingCallRequest
		{
			get
			{
				return this._SendingCallRequest;
			}
			set
			{
				this._SendingCallRequest.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_CallRequest1", Storage="_RecivingCallRequest", ThisKey="StationID", OtherKey="ReceivingID")]
		public EntitySet<CallRequest> RecivingCallRequest
		{
			get
			{
				return this._RecivingCallRequest;
			}
			set
			{
				this._RecivingCallRequest.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_Connection", Storage="_ConnectionsA", ThisKey="StationID", OtherKey="StationA")]
		public EntitySet<Connection> ConnectionsA
		{
			get
			{
				return this._ConnectionsA;
			}
			set
			{
				this._ConnectionsA.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_Connection1", Storage="_ConnectionsB", ThisKey="StationID", OtherKey="StationB")]
		public EntitySet<Connection> ConnectionsB
		{
			get
			{
				return this._ConnectionsB;
			}
			set
			{
				this._ConnectionsB.Assign(value);
			}
		}
		
		/// <summary>
		/// The key here is a byte, because NodeNumber refers to the TinyInt NodeID of
		/// dbo.AlphaComNodes.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlphaComNode_Station", Storage="_AlphaComNode", ThisKey="NodeNumber", OtherKey="NodeID", IsForeignKey=true)]
		public AlphaComNode AlphaComNode
		{
			get
			{
				return this._AlphaComNode.Entity;
			}
			set
			{
				AlphaComNode previousValue = this._AlphaComNode.Entity;
				if (((previousValue != value) 
							|| (this._AlphaComNode.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._AlphaComNode.Entity = null;
						previousValue.Stations.Remove(this);
					}
					this._AlphaComNode.Entity = value;
					if ((value != null))
					{
						value.Stations.Add(this);
						// NodeNumber is written to the field directly, skipping its foreign key
						// guard; detaching the node resets it to 0.
						this._NodeNumber = value.NodeID;
					}
					else
					{
						this._NodeNumber = default(byte);
					}
					this.SendPropertyChanged("AlphaComNode");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a call request is added to SendingCallRequest; the station announces its own
		/// change first and then points the request back at itself, which in turn copies StationID
		/// into SendingID.
		/// </summary>
		private void attach_SendingCallRequest(CallRequest entity)
		{
			this.SendPropertyChanging();
			entity.SendingStation = this;
		}
		
		/// <summary>
		/// Runs on removal and clears the request's reference, which also resets its SendingID to
		/// 0.
		/// </summary>
		private void detach_SendingCallRequest(CallRequest entity)
		{
			this.SendPropertyChanging();
			entity.SendingStation = null;
		}
		
		private void attach_RecivingCallRequest(CallRequest entity)
		{
			this.SendPropertyChanging();
			entity.ReceivingStation = this;
		}
		
		private void detach_RecivingCallRequest(CallRequest entity)
		{
			this.SendPropertyChanging();
			entity.ReceivingStation = null;
		}
		
		private void attach_ConnectionsA(Connection entity)
		{
			this.SendPropertyChanging();
			entity.ConnStationA = this;
		}
		
		private void detach_ConnectionsA(Connection entity)
		{
			this.SendPropertyChanging();
			entity.ConnStationA = null;
		}
		
		private void attach_ConnectionsB(Connection entity)
		{
			this.SendPropertyChanging();
			entity.ConnStationB = this;
		}
		
		private void detach_ConnectionsB(Connection entity)
		{
			this.SendPropertyChanging();
			entity.ConnStationB = null;
		}
	}

	/// <summary>
	/// Row of dbo.AlphaComNodes, the parent of the stations whose NodeNumber equals its NodeID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AlphaComNodes")]
	public class AlphaComNode : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private byte _NodeID;
		
		private byte _Type;
		
		private string _Name;
		
		private short _SoftwareVersion;
		
		private byte _Abilities;
		
		private System.Nullable<short> _LicensedStations;
		
		private System.Nullable<byte> _ResetStatus;
		
		private System.Nullable<short> _RegistredStations;
		
		private System.Nullable<byte> _HandleState;
		
		private EntitySet<Station> _Stations;

		public AlphaComNode()
		{
			// The attach and detach callbacks let adding a station to Stations also set that
			// station's AlphaComNode and NodeNumber.
			this._Stations = new EntitySet<Station>(new Action<Station>(this.attach_Stations), new Action<Station>(this.detach_Stations));
		}
		
		/// <summary>
		/// A TinyInt key held in a byte, so node IDs range from 0 to 255; it is not generated by
		/// the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeID", DbType="TinyInt NOT NULL", IsPrimaryKey=true)]
		public byte NodeID
		{
			get
			{
				return this._NodeID;
			}
			set
			{
				if ((this._NodeID != value))
				{
					this.SendPropertyChanging();
					this._NodeID = value;
					this.SendPropertyChanged("NodeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="TinyInt NOT NULL")]
		public byte Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(30) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SoftwareVersion", DbType="SmallInt NOT NULL")]
		public short SoftwareVersion
		{
			get
			{
				return this._SoftwareVersion;
			}
			set
			{
				if ((this._SoftwareVersion != value))
				{
					this.SendPropertyChanging();
					this._SoftwareVersion = value;
					this.SendPropertyChanged("SoftwareVersion");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Abilities", DbType="TinyInt NOT NULL")]
		public byte Abilities
		{
			get
			{
				return this._Abilities;
			}
			set
			{
				if ((this._Abilities != value))
				{
					this.SendPropertyChanging();
					this._Abilities = value;
					this.SendPropertyChanged("Abilities");
				}
			}
		}
		
		/// <summary>
		/// Nullable columns map to nullable fields, and null is a distinct value from 0 here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LicensedStations", DbType="SmallInt")]
		public System.Nullable<short> LicensedStations
		{
			get
			{
				return this._LicensedStations;
			}
			set
			{
				if ((this._LicensedStations != value))
				{
					this.SendPropertyChanging();
					this._LicensedStations = value;
					this.SendPropertyChanged("LicensedStations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ResetStatus", DbType="TinyInt")]
		public System.Nullable<byte> ResetStatus
		{
			get
			{
				return this._ResetStatus;
			}
			set
			{
				if ((this._ResetStatus != value))
				{
					this.SendPropertyChanging();
					this._ResetStatus = value;
					this.SendPropertyChanged("ResetStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RegistredStations", DbType="SmallInt")]
		public System.Nullable<short> RegistredStations
		{
			get
			{
				return this._RegistredStations;
			}
			set
			{
				if ((this._RegistredStations != value))
				{
					this.SendPropertyChanging();
					this._RegistredStations = value;
					this.SendPropertyChanged("RegistredStations");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HandleState", DbType="TinyInt")]
		public System.Nullable<byte> HandleState
		{
			get
			{
				return this._HandleState;
			}
			set
			{
				if ((this._HandleState != value))
				{
					this.SendPropertyChanging();
					this._HandleState = value;
					this.SendPropertyChanged("HandleState");
				}
			}
		}
		
		/// <summary>
		/// Parent side of the relation named AlphaComNode_Station; Assign keeps the same set and
		/// callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="AlphaComNode_Station", Storage="_Stations", ThisKey="NodeID", OtherKey="NodeNumber")]
		public EntitySet<Station> Stations
		{
			get
			{
				return this._Stations;
			}
			set
			{
				this._Stations.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Adding a station here moves it from any previous node, because Station.AlphaComNode
		/// removes it from the old node's set before adding it to this one.
		/// </summary>
		private void attach_Stations(Station entity)
		{
			this.SendPropertyChanging();
			entity.AlphaComNode = this;
		}
		
		/// <summary>
		/// Removing a station clears its node reference and resets its NodeNumber to 0.
		/// </summary>
		private void detach_Stations(Station entity)
		{
			this.SendPropertyChanging();
			entity.AlphaComNode = null;
		}
	}
	
	/// <summary>
	/// Row of dbo.Connections joining two stations through StationA and StationB, each with its own
	/// reference and its own set on Station.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Connections")]
	public class Connection : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ConnectionID;
		
		private System.DateTime _Time;
		
		private int _StationA;
		
		private int _StationB;
		
		private string _SIPPhoneID;
		
		private EntityRef<Station> _ConnStationA;
		
		private EntityRef<Station> _ConnStationB;
		
		public Connection()
		{
			this._ConnStationA = default(EntityRef<Station>);
			this._ConnStationB = default(EntityRef<Station>);
		}
		
		/// <summary>
		/// Identity key filled by the database and copied back after insert, as for CallRequest.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConnectionID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ConnectionID
		{
			get
			{
				return this._ConnectionID;
			}
			set
			{
				if ((this._ConnectionID != value))
				{
					this.SendPropertyChanging();
					this._ConnectionID = value;
					this.SendPropertyChanged("ConnectionID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Time", DbType="DateTime NOT NULL")]
		public System.DateTime Time
		{
			get
			{
				return this._Time;
			}
			set
			{
				if ((this._Time != value))
				{
					this.SendPropertyChanging();
					this._Time = value;
					this.SendPropertyChanged("Time");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StationA", DbType="Int NOT NULL")]
		public int StationA
		{
			get
			{
				return this._StationA;
			}
			set
			{
				if ((this._StationA != value))
				{
					// Throws when StationA would drift away from a loaded or assigned
					// ConnStationA; the same check guards StationB below.
					if (this._ConnStationA.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StationA = value;
					this.SendPropertyChanged("StationA");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StationB", DbType="Int NOT NULL")]
		public int StationB
		{
			get
			{
				return this._StationB;
			}
			set
			{
				if ((this._StationB != value))
				{
					if (this._ConnStationB.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StationB = value;
					this.SendPropertyChanged("StationB");
				}
			}
		}
		
		/// <summary>
		/// The only nullable string column here; NChar(20) is fixed length, so a stored value comes
		/// back padded with spaces to 20 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SIPPhoneID", DbType="NChar(20)")]
		public string SIPPhoneID
		{
			get
			{
				return this._SIPPhoneID;
			}
			set
			{
				if ((this._SIPPhoneID != value))
				{
					this.SendPropertyChanging();
					this._SIPPhoneID = value;
					this.SendPropertyChanged("SIPPhoneID");
				}
			}
		}
		
		/// <summary>
		/// Paired by name with Station.ConnectionsA; it clears and stores the reference before
		/// Remove and Add so that the nested attach or detach callback finds nothing left to
		/// change.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_Connection", Storage="_ConnStationA", ThisKey="StationA", OtherKey="StationID", IsForeignKey=true)]
		public Station ConnStationA
		{
			get
			{
				return this._ConnStationA.Entity;
			}
			set
			{
				Station previousValue = this._ConnStationA.Entity;
				if (((previousValue != value) 
							|| (this._ConnStationA.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove, so detach_ConnectionsA sets this property to null
						// without looping back into Remove.
						this._ConnStationA.Entity = null;
						previousValue.ConnectionsA.Remove(this);
					}
					this._ConnStationA.Entity = value;
					if ((value != null))
					{
						value.ConnectionsA.Add(this);
						// A station with StationID 5 sets StationA to 5; detaching it sets
						// StationA to 0.
						this._StationA = value.StationID;
					}
					else
					{
						this._StationA = default(int);
					}
					this.SendPropertyChanged("ConnStationA");
				}
			}
		}
		
		/// <summary>
		/// Paired with Station.ConnectionsB by the name with the trailing 1, so the same two
		/// stations can be joined from either end.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Station_Connection1", Storage="_ConnStationB", ThisKey="StationB", OtherKey="StationID", IsForeignKey=true)]
		public Station ConnStationB
		{
			get
			{
				return this._ConnStationB.Entity;
			}
			set
			{
				Station previousValue = this._ConnStationB.Entity;
				if (((previousValue != value) 
							|| (this._ConnStationB.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ConnStationB.Entity = null;
						previousValue.ConnectionsB.Remove(this);
					}
					this._ConnStationB.Entity = value;
					if ((value != null))
					{
						value.ConnectionsB.Add(this);
						this._StationB = value.StationID;
					}
					else
					{
						this._StationB = default(int);
					}
					this.SendPropertyChanged("ConnStationB");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Shares the static empty-name arguments, so a listener cannot tell from the event which
		/// property is about to change.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Sends the property's name to PropertyChanged listeners after the new value is stored.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
