/*
 * Describes one file-system or tool operation: the kind of object, the operation, its outcome, a
 * message code and the file or directory involved. Each enum sits in its own static class so that
 * it reads as, for example, Log.Status.Type.
 */
using Components.Base.Util;
using System.Collections.Generic;
using System.IO;

namespace Components.ReportConfig.Objects
{
  public class Log
  {
    public static class Object
    {
      public enum Type
      {
        Undefined, Directory, File
      }
    }

    public static class Operation
    {
      public enum Type
      {
        Undefined, Create, PermissionsCheck, Write, Delete, WkHtml2Pdf
      }
    }

    public static class Status
    {
      /// <summary>
      /// Lists every Status value; Logs uses this to check that its severity order is complete.
      /// </summary>
      public static List<Type> Types { get { return EnumUtil.Enumerators<Type>(); } }

      public enum Type
      {
        Success, Warning, Failure
      }
    }

    public static class Message
    {
      public enum Type
      {
        None, NoAvailableSpace, InvalidChecksum, InvalidPermission, UnknownError,
        RepeatedRegister, RegisterNotFound, IOError, NotFound, NotEmpty
      }
    }

    public Object.Type ObjectType { get; set; }
    public Operation.Type OperationType { get; set; }
    public Message.Type MessageType { get; set; }
    public FileSystemInfo ResourceInfo { get; set; }
    public Status.Type StatusType { get; set; }

    public Log()
    {
      ObjectType = Object.Type.Undefined;
      OperationType = Operation.Type.Undefined;
      MessageType = Message.Type.None;
      // A new Log counts as a failure until a status is assigned.
      StatusType = Status.Type.Failure;
    }
  }
}
