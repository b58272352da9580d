/*
 * Maps one row of dbo.SipPhones for LINQ to SQL: a phone keyed by SipPhoneID, with its type, IP,
 * and optional AlphaStationID, trunk node, phone number and state. Every setter skips unchanged
 * values. Otherwise it raises PropertyChanging, writes the field, and then raises PropertyChanged
 * with the property's name, the sequence a DataContext uses to detect edits for SubmitChanges.
 * Columns without NOT NULL are held in nullable fields or plain strings so a database NULL can be
 * loaded.
 */
namespace Syririx.AlphaCom.Data.State.MSSQL
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq.Expressions;

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.SipPhones")]
    public class SipPhone : INotifyPropertyChanging, INotifyPropertyChanged
    {
		
		/// <summary>
		/// A single shared argument with an empty property name is passed to every PropertyChanging
		/// event.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _SipPhoneID;
		
		private byte _Type;
		
		private string _IP;
		
		/// <summary>
		/// Nullable because the column allows NULL. The setter's != is lifted, so null to null
		/// raises nothing, while null to 5 raises both events.
		/// </summary>
		private System.Nullable<int> _AlphaStationID;
		
		private System.Nullable<byte> _TrunkNode;
		
		private string _PhoneNumber;

		private System.Nullable<byte> _State;
		
		public SipPhone()
		{
		}
		
		/// <summary>
		/// Primary key column; NChar(20) pads stored IDs with trailing spaces, which matters when
		/// comparing them with unpadded strings in memory.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SipPhoneID", DbType="NChar(20) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string SipPhoneID
		{
			get
			{
				return this._SipPhoneID;
			}
			set
			{
				if ((this._SipPhoneID != value))
				{
					this.SendPropertyChanging();
					this._SipPhoneID = value;
					this.SendPropertyChanged("SipPhoneID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IP", DbType="NChar(20) NOT NULL", CanBeNull=false)]
		public string IP
		{
			get
			{
				return this._IP;
			}
			set
			{
				if ((this._IP != value))
				{
					this.SendPropertyChanging();
					this._IP = value;
					this.SendPropertyChanged("IP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlphaStationID", DbType="Int")]
		public System.Nullable<int> AlphaStationID
		{
			get
			{
				return this._AlphaStationID;
			}
			set
			{
				if ((this._AlphaStationID != value))
				{
					this.SendPropertyChanging();
					this._AlphaStationID = value;
					this.SendPropertyChanged("AlphaStationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TrunkNode", DbType="TinyInt")]
		public System.Nullable<byte> TrunkNode
		{
			get
			{
				return this._TrunkNode;
			}
			set
			{
				if ((this._TrunkNode != value))
				{
					this.SendPropertyChanging();
					this._TrunkNode = value;
					this.SendPropertyChanged("TrunkNode");
				}
			}
		}
		
		/// <summary>
		/// Nullable NChar(10): CanBeNull defaults to true here, and non-null values come back
		/// padded to ten characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PhoneNumber", DbType="NChar(10)")]
		public string PhoneNumber
		{
			get
			{
				return this._PhoneNumber;
			}
			set
			{
				if ((this._PhoneNumber != value))
				{
					this.SendPropertyChanging();
					this._PhoneNumber = value;
					this.SendPropertyChanged("PhoneNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_State", DbType="TinyInt")]
		public System.Nullable<byte> State
		{
			get
			{
				return this._State;
			}
			set
			{
				if ((this._State != value))
				{
					this.SendPropertyChanging();
					this._State = value;
					this.SendPropertyChanged("State");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Fires before the write so a tracker can snapshot the original values; nothing happens
		/// when no handler is attached.
		/// </summary>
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
	}
}
