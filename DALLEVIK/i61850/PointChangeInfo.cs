/*
 * Exposes one native point-change record to managed callers as read-only properties. Reset
 * attaches the record pointer and the owning Client, and loads the record's changed value into the
 * reusable PointChangeValue. Until then, and whenever the pointer is null, every property returns
 * a fixed fallback (false, null, uint.MaxValue or Unknown) instead of touching native memory. Node
 * and data-set pointers in the record are turned back into managed DataAttribute and DataSet
 * objects through the client's ObjMngr, and both time stamps are copied into one shared
 * DallevikDateTime. Dispose releases only the managed wrappers, never the native record.
 */
namespace DALLEVIK.i61850
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The value and time-stamp wrappers are created once in the constructor and reused by every
    /// Reset, so a reference kept from PointValue is the same object the next Reset passes to
    /// SetDALLEVIKValue.
    /// </summary>
    public class PointChangeInfo : IDisposable
    {
        /// <summary>
        /// Pointer to the native record, set only by Reset and never freed here; every property
        /// dereferences it, so the record must stay valid for as long as properties are read.
        /// </summary>
        protected unsafe dallevik.PointChangeInfo *m_ptInfo;
        /// <summary>
        /// Supplies the ObjMngr that PointMetaData, DS and Reset use to map native node pointers
        /// back to managed objects.
        /// </summary>
        protected Client m_client;
        /// <summary>
        /// Filled in place by ReportTimeStamp and GooseTimeStamp; set to null by dok.
        /// </summary>
        protected DallevikDateTime m_timeStamp;
        protected PointChangeValue m_ptValue;

        /// <summary>
        /// Builds the same detached state as the public constructor: no record and no client, with
        /// fresh value and time-stamp wrappers.
        /// </summary>
        private unsafe PointChangeInfo(PointChangeInfo pci)
        {
            this.m_ptInfo = null;
            this.m_client = null;
            this.m_ptValue = new PointChangeValue();
            this.m_timeStamp = new DallevikDateTime();
        }

        public unsafe PointChangeInfo()
        {
            this.m_ptInfo = null;
            this.m_client = null;
            this.m_ptValue = new PointChangeValue();
            this.m_timeStamp = new DallevikDateTime();
        }

        /// <summary>
        /// Disposes the time-stamp and value wrappers and nulls each field, so a second call finds
        /// null and skips them; reached only through Dispose(true).
        /// </summary>
        private void dok()
        {
            PointChangeValue ptValue;
            DallevikDateTime timeStamp = this.m_timeStamp;
            if (timeStamp != null)
            {
                ((IDisposable)timeStamp).Dispose();
                this.m_timeStamp = null;
            }
            ptValue = this.m_ptValue;
            if (ptValue != null)
            {
                ((IDisposable)ptValue).Dispose();
                this.m_ptValue = null;
            }
        }

        public Client Connection
        {
            get
            {
                return this.m_client;
            }
        }

        public unsafe DataAttribute PointMetaData
        {
            get
            {
                // Each check guards a dereference: no pointer means no record to read, no client
                // means no ObjMngr, and a null node pointer cannot be looked up. The as-cast turns
                // an object of any other type into null.
                if (((this.m_ptInfo != null) && (this.m_client != null)) && (this.m_ptInfo->i61850_node_object != null))
                {
                    return (this.m_client.ObjMngr.GetObject((dallevik.Node *)this.m_ptInfo->i61850_node_object) as DataAttribute);
                }
                return null;
            }
        }

        public PointChangeValue PointValue
        {
            get
            {
                return this.m_ptValue;
            }
        }

        public unsafe DataSet DS
        {
            get
            {
                // Same guards as PointMetaData; the data-set pointer is cast to a Node pointer
                // because GetObject takes one, and a result that is not a DataSet becomes null.
                if (((this.m_ptInfo != null) && (this.m_client != null)) && (this.m_ptInfo->i61850_DataSet_object != null))
                {
                    return (this.m_client.ObjMngr.GetObject((dallevik.Node *)this.m_ptInfo->i61850_DataSet_object) as DataSet);
                }
                return null;
            }
        }

        public unsafe bool IsReport
        {
            // U1 fixes the bool to a single byte when it crosses into native code; the other bool
            // getters use the same attribute.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                // Any nonzero native flag reads as true, and the same holds for IsGoose, IsLog and
                // IsRead.
                return (this.m_ptInfo->isReportUpdate != 0);
            }
        }

        public unsafe bool IsGoose
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->isGooseUpdate != 0);
            }
        }

        public unsafe bool IsLog
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->isLogUpdate != 0);
            }
        }

        public unsafe bool IsRead
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->isPointValueRead != 0);
            }
        }

        public unsafe PointChannorvaZo Reason
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    // Unknown doubles as the no-record fallback, so callers cannot tell a detached
                    // instance from a record whose reason really is Unknown.
                    return PointChannorvaZo.Unknown;
                }
                // The raw native value is cast without checks, so combined bits come through
                // intact; for example 0x60 reads as DataChange | QualityChange, and bits outside
                // the enum stay in the number.
                return (PointChannorvaZo) this.m_ptInfo->reason;
            }
        }

        public unsafe DallevikDateTime ReportTimeStamp
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return null;
                }
                // Report and GOOSE time stamps share m_timeStamp, and each read overwrites it. A
                // DallevikDateTime returned earlier changes when either property is read again, so
                // copy it before keeping it.
                dallevik.DateTime *dallevikDateTime = &(this.m_ptInfo->reportTimeStamp);
                // Module1.dar fills the wrapper's native DateTime from the record's
                // reportTimeStamp, so no new DallevikDateTime is allocated per read.
                Module1.dar(this.m_timeStamp.m_dallevikDateTime, dallevikDateTime);
                return this.m_timeStamp;
            }
        }

        public unsafe string ReportID
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return null;
                }
                // Builds a new managed string from the native ANSI text on every call; a zero
                // pointer yields null, the same result as a detached instance.
                return Marshal.PtrToStringAnsi((IntPtr) this.m_ptInfo->reportID);
            }
        }

        public unsafe uint ReportSequenceNum
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    // uint.MaxValue marks no record here and in every other uint getter, so a
                    // native field that really holds 0xFFFFFFFF reads the same as a detached
                    // instance.
                    return uint.MaxValue;
                }
                return this.m_ptInfo->reportSequenceNum;
            }
        }

        public unsafe uint ReportSubSequenceNum
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->reportSubSequenceNum;
            }
        }

        public unsafe uint ReportConfigurationRevision
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->reportConfigurationRevision;
            }
        }

        public unsafe bool ReportOverflowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                // The Report flags and the Goose flags count as set only when greater than zero,
                // unlike the Is getters, which test for nonzero.
                return (this.m_ptInfo->reportOverflowed > 0);
            }
        }

        public unsafe bool ReportIsSequenceNumIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsSequenceNumIncluded > 0);
            }
        }

        public unsafe bool ReportIsTimeStampIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsTimeStampIncluded > 0);
            }
        }

        public unsafe bool ReportIsReasonIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsReasonIncluded > 0);
            }
        }

        public unsafe bool ReportIsDataSetIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsDataSetIncluded > 0);
            }
        }

        public unsafe bool ReportIsEntryIDIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsEntryIDIncluded > 0);
            }
        }

        public unsafe bool ReportIsConfigurationIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsConfigurationIncluded > 0);
            }
        }

        public unsafe bool ReportBufferOverflowIncluded
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->reportIsBufferOverflowIncluded > 0);
            }
        }

        public unsafe string GooseControlBlock
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return null;
                }
                // Like ReportID, this yields a fresh managed copy of the native text, or null for
                // a zero pointer.
                return Marshal.PtrToStringAnsi((IntPtr) this.m_ptInfo->gooseControlBlock);
            }
        }

        public unsafe uint GooseTimeToLive
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseTimeToLive;
            }
        }

        public unsafe string GooseID
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return null;
                }
                return Marshal.PtrToStringAnsi((IntPtr) this.m_ptInfo->gooseID);
            }
        }

        public unsafe DallevikDateTime GooseTimeStamp
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return null;
                }
                // m_timeStamp is null only after dok has run; recreating it here gives the copy
                // below a target.
                if (this.m_timeStamp == null)
                {
                    this.m_timeStamp = new DallevikDateTime();
                }
                dallevik.DateTime *dallevikDateTime = &(this.m_ptInfo->gooseTimeStamp);
                // Overwrites the same shared wrapper that ReportTimeStamp fills, so reading one
                // time stamp replaces the other.
                Module1.dar(this.m_timeStamp.m_dallevikDateTime, dallevikDateTime);
                return this.m_timeStamp;
            }
        }

        public unsafe uint GooseStateNumber
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseStateNumber;
            }
        }

        public unsafe uint GooseSequenceNumber
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseSequenceNumber;
            }
        }

        public unsafe bool GooseTest
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->gooseTestFlag > 0);
            }
        }

        public unsafe uint GooseConfigurationRevision
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseConfigurationRevision;
            }
        }

        public unsafe bool GooseNdsCom
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                if (this.m_ptInfo == null)
                {
                    return false;
                }
                return (this.m_ptInfo->gooseNeedsCommissioning > 0);
            }
        }

        public unsafe uint GooseVlanAppID
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseVlanAppID;
            }
        }

        public unsafe uint GooseVlanID
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseVlanID;
            }
        }

        public unsafe uint GooseVlanPriority
        {
            get
            {
                if (this.m_ptInfo == null)
                {
                    return uint.MaxValue;
                }
                return this.m_ptInfo->gooseVlanPriority;
            }
        }

        /// <summary>
        /// Points this instance at a new native record. A null pci is ignored, leaving the previous
        /// record and client in place. When pci is set, cc must be non-null because its ObjMngr is
        /// dereferenced. Reset must not follow Dispose, since m_ptValue is then null.
        /// </summary>
        internal unsafe void Reset(Client cc, dallevik.PointChangeInfo *pci)
        {
            if (pci != null)
            {
                this.m_client = cc;
                this.m_ptInfo = pci;
                // Converts the record's changedValue into m_ptValue, using the client's ObjMngr to
                // resolve native references.
                this.m_ptValue.SetDALLEVIKValue(pci->changedValue, cc.ObjMngr);
            }
        }

        /// <summary>
        /// With s true, dok disposes the managed wrappers; with s false, nothing is touched. An
        /// override that skips the base call leaves those wrappers undisposed.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool s)
        {
            if (s)
            {
                this.dok();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector not to run a finalizer for this object, since
            // Dispose(true) has already released its wrappers.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each member is a separate bit, so Reason can carry several at once; Unknown (2) is also
        /// the fallback when no record is attached.
        /// </summary>
        [Flags]
        public enum PointChannorvaZo
        {
            Log = 0x800,
            Goose = 0x200,
            DataChange = 0x40,
            QualityChange = 0x20,
            DataFreeze = 0x10,
            Integrity = 8,
            GeneralInterrogation = 4,
            Unknown = 2,
            Read = 0x400
        }
    }
}
