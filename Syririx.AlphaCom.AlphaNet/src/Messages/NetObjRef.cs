using System;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Reference to an object in the exchange network. Format 2 is a station (node and directory
    /// number), format 3 an entity (node, class, internal id, subclass), format 100 an empty
    /// reference. Two references are equal when their fields are equal.
    /// </summary>
    [Serializable]
    public class NetObjRef
    {
        byte _format;
        byte _node;
        string _digitString;
        byte _entityClass;
        Int16 _internalID;
        byte _entitySubClass;

        /// <summary>
        /// Set by MakeHash from the fields, so it is the same on every run
        /// </summary>
        int _hashCode;

        StationIDFormat _printFormat;

        /// <summary>
        /// Constructor, an empty reference printed in the given format
        /// </summary>
        /// <param name="format"></param>
        public NetObjRef(StationIDFormat format)
        {
            _printFormat = format;
            _digitString = "";
        }

        /// <summary>
        /// Constructor for a station (format 2) on a node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="digits"></param>
        public NetObjRef(byte node, string digits)
            : this(StationIDFormat.NodeDirNo)
        {
            _format = 2;
            _node = node;
            _digitString = digits;
            MakeHash();
        }

        public byte Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public byte Node
        {
            get { return _node; }
            set { _node = value; }
        }

        public string DigitString
        {
            get { return _digitString; }
            set { _digitString = value; }
        }

        public byte EntityClass
        {
            get { return _entityClass; }
            set { _entityClass = value; }
        }

        public Int16 InternalID
        {
            get { return _internalID; }
            set { _internalID = value; }
        }

        public byte EntitySubClass
        {
            get { return _entitySubClass; }
            set { _entitySubClass = value; }
        }

        /// <summary>
        /// Gets the hash that MakeHash computed (never negative)
        /// </summary>
        public int HashCode
        {
            get { return _hashCode; }
        }

        /// <summary>
        /// Computes HashCode from the fields; call it after the fields are set
        /// </summary>
        public void MakeHash()
        {
            int hash = 17;
            foreach (char c in String.Format("{0}.{1}.{2}.{3}.{4}.{5}", _format, _node, _digitString, _entityClass, _internalID, _entitySubClass))
                hash = unchecked(hash * 31 + c);
            _hashCode = hash & int.MaxValue;
        }

        /// <summary>
        /// Returns the directory number
        /// </summary>
        /// <returns></returns>
        public string GetDirNo()
        {
            return _digitString;
        }

        /// <summary>
        /// Returns node and directory number as one text, e.g. node 1 and 101 give "1:101"
        /// </summary>
        /// <returns></returns>
        public string GetNodeDirNoString()
        {
            return String.Format("{0}:{1}", _node, _digitString);
        }

        public override string ToString()
        {
            if (_printFormat == StationIDFormat.DirNo)
                return GetDirNo();
            return GetNodeDirNoString();
        }

        public override bool Equals(object obj)
        {
            NetObjRef other = obj as NetObjRef;
            if ((object)other == null)
                return false;
            return other._format == _format && other._node == _node && other._digitString == _digitString
                && other._entityClass == _entityClass && other._internalID == _internalID && other._entitySubClass == _entitySubClass;
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        public static bool operator ==(NetObjRef a, NetObjRef b)
        {
            if ((object)a == null)
                return (object)b == null;
            return a.Equals(b);
        }

        public static bool operator !=(NetObjRef a, NetObjRef b)
        {
            return !(a == b);
        }
    }
}
