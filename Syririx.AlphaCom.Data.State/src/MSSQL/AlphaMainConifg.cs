/*
 * Maps one row of dbo.AlphaMainConifgs for LINQ to SQL: a ConfigID primary key, an AlphaCom IP
 * string, a local node and a door UDP bit map. Each setter does nothing for an unchanged value.
 * Otherwise it raises PropertyChanging, stores the field, then raises PropertyChanged with the
 * property's name, which is how a DataContext tracks edits before SubmitChanges.
 */
namespace Syririx.AlphaCom.Data.State.MSSQL
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq.Expressions;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.AlphaMainConifgs")]
	public class AlphaMainConifg : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument with an empty property name serves every PropertyChanging event, so
		/// handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private byte _ConfigID;
		
		private string _AlphaComIP;
		
		private byte _LocalNode;
		
		private byte _DoorUDPBitMap;
		
		public AlphaMainConifg()
		{
		}
		
		/// <summary>
		/// Storage names the backing field, so LINQ to SQL writes _ConfigID directly when loading
		/// rows and no change events fire then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ConfigID", DbType="TinyInt NOT NULL", IsPrimaryKey=true)]
		public byte ConfigID
		{
			get
			{
				return this._ConfigID;
			}
			set
			{
				if ((this._ConfigID != value))
				{
					this.SendPropertyChanging();
					this._ConfigID = value;
					this.SendPropertyChanged("ConfigID");
				}
			}
		}
		
		/// <summary>
		/// NChar(15) is fixed-length, so SQL Server pads shorter values with spaces and they read
		/// back with trailing blanks.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AlphaComIP", DbType="NChar(15) NOT NULL", CanBeNull=false)]
		public string AlphaComIP
		{
			get
			{
				return this._AlphaComIP;
			}
			set
			{
				if ((this._AlphaComIP != value))
				{
					this.SendPropertyChanging();
					this._AlphaComIP = value;
					this.SendPropertyChanged("AlphaComIP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocalNode", DbType="TinyInt NOT NULL")]
		public byte LocalNode
		{
			get
			{
				return this._LocalNode;
			}
			set
			{
				if ((this._LocalNode != value))
				{
					this.SendPropertyChanging();
					this._LocalNode = value;
					this.SendPropertyChanged("LocalNode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DoorUDPBitMap", DbType="TinyInt NOT NULL")]
		public byte DoorUDPBitMap
		{
			get
			{
				return this._DoorUDPBitMap;
			}
			set
			{
				if ((this._DoorUDPBitMap != value))
				{
					this.SendPropertyChanging();
					this._DoorUDPBitMap = value;
					this.SendPropertyChanged("DoorUDPBitMap");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before the field is written so a change tracker can capture the old value;
		/// nothing happens when no handler is attached.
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
