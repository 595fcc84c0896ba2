/*
 * Writes byte buffers as files under a temporary directory built once per instance, and deletes
 * them again on request. Write first checks or creates the base directory and the target
 * subdirectory, and it only writes when those checks succeed. Each written file is then recorded
 * in a private register under its subdir/name key, together with an MD5 hash of the buffer. Clear
 * deletes every registered file and then the whole per-instance directory tree. Outcomes are
 * reported as Log or Logs records rather than thrown, except for the exception from
 * Directory.GetFiles in GetFilesFrom.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using Components.Base.Util;

namespace Components.ReportConfig.Objects
{
    public class FileManager
    {
        private readonly ResourcesRegister register = new ResourcesRegister();
        public readonly string temporaryDirPath =
            Path.Combine(Path.GetTempPath(),
                         Assembly.GetEntryAssembly().GetName().Name,
                         DateTime.Now.ToFileTime().ToString(),
                         Assembly.GetExecutingAssembly().GetName().Name);

        /// <summary>
        /// Registered files are deleted first so that each one gets its own log entry. Removing the
        /// parent directory recursively then takes anything left over, including the time-stamped
        /// folder itself. Any exception while resolving the parent is swallowed, so only the file
        /// logs come back in that case.
        /// </summary>
        public Logs Clear()
        {
            var logs = register.DeleteAll();
            try
            {
                DirectoryInfo parentTempDir = new DirectoryInfo(temporaryDirPath).Parent;
                logs.Add(DeleteDir(parentTempDir, recursive: true));
            }
            catch (Exception) { }
            return logs;
        }

        /// <summary>
        /// An existing directory only gets its Modify permission checked. A missing one is created
        /// instead, so the log's operation type tells which of the two happened.
        /// </summary>
        private Log CheckDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                var status = CurrentUserSecurity.HasDirAccess(path, FileSystemRights.Modify) ?
                    Log.Status.Type.Success : Log.Status.Type.Failure;
                var message = status == Log.Status.Type.Success ?
                    Log.Message.Type.None : Log.Message.Type.InvalidPermission;

                return new Log()
                {
                    ObjectType = Log.Object.Type.Directory,
                    OperationType = Log.Operation.Type.PermissionsCheck,
                    MessageType = message,
                    ResourceInfo = new DirectoryInfo(path),
                    StatusType = status
                };
            }

            return CreateDirectory(path);
        }

        /// <summary>
        /// Every path is checked and logged in order, with no stop after a failure; the caller
        /// decides from the combined result.
        /// </summary>
        private Logs CheckDirectories(List<string> paths)
        {
            var logs = new Logs();
            paths.ForEach((path) =>
            {
                var log = CheckDirectory(path);
                logs.Add(log);
            });
            return logs;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent segments, so the first Write
        /// builds the whole temporary path. On failure ResourceInfo stays null.
        /// </summary>
        private Log CreateDirectory(string path)
        {
            var status = Log.Status.Type.Failure;
            var message = Log.Message.Type.None;
            DirectoryInfo info = null;

            try
            {
                Directory.CreateDirectory(path);
                info = new DirectoryInfo(path);
                status = Log.Status.Type.Success;
            }
            catch (UnauthorizedAccessException)
            {
                message = Log.Message.Type.InvalidPermission;
            }
            catch (Exception)
            {
                message = Log.Message.Type.UnknownError;
            }

            return new Log()
            {
                ObjectType = Log.Object.Type.Directory,
                OperationType = Log.Operation.Type.Create,
                MessageType = message,
                ResourceInfo = info,
                StatusType = status
            };
        }

        /// <summary>
        /// A missing directory counts as a Warning rather than a Failure, so clearing a manager
        /// that never wrote anything still yields a non-failing log.
        /// </summary>
        private Log DeleteDir(DirectoryInfo info, bool recursive)
        {
            Func<Log.Status.Type,
                 Log.Message.Type, Log> create = (status, message) => new Log()
                 {
                     ObjectType = Log.Object.Type.Directory,
                     OperationType = Log.Operation.Type.Delete,
                     StatusType = status,
                     MessageType = message,
                     ResourceInfo = info
                 };
            if (!Directory.Exists(info.FullName))
                return create(Log.Status.Type.Warning, Log.Message.Type.NotFound);

            // Delete permission is checked before any attempt. Afterwards any exception from the
            // delete, such as a file in use, is reported as IOError.
            if (!CurrentUserSecurity.HasDirAccess(info.FullName, FileSystemRights.Delete))
                return create(Log.Status.Type.Failure, Log.Message.Type.InvalidPermission);

            try
            {
                Directory.Delete(info.FullName, recursive);
            }
            catch (Exception)
            {
                return create(Log.Status.Type.Failure, Log.Message.Type.IOError);
            }

            return create(Log.Status.Type.Success, Log.Message.Type.None);
        }

        /// <summary>
        /// With an empty subdir, Path.Combine(temporaryDirPath, "") equals temporaryDirPath, so
        /// both checks target the same directory and the register key is just the name.
        /// </summary>
        public Logs Write(string name, byte[] buffer)
        {
            return Write(string.Empty, name, buffer);
        }

        public Logs Write(string subdir, string name, byte[] buffer)
        {
            // The base path comes first and the subdir path last; directories.Last() below relies
            // on that order to pick the write target.
            string[] dirs = { temporaryDirPath, Path.Combine(temporaryDirPath, subdir) };
            var directories = new List<string>(dirs);
            Logs logs = CheckDirectories(directories);
            
            if (!logs.IsSuccess)
                return logs;

            // For example, subdir "img" and name "a.png" give the key Path.Combine("img",
            // "a.png"), and the file lands in temporaryDirPath/img/a.png.
            var key = Path.Combine(subdir, name);
            logs.Add(register.Write(key, directories.Last(), name, buffer));

            return logs;
        }

        /// <summary>
        /// The FileInfo constructor does not require the file to exist, so null is only returned
        /// for a path it rejects; callers must still check Exists.
        /// </summary>
        public FileInfo GetFileInfo(string subdir, string filename)
        {
            var path = Path.Combine(temporaryDirPath, subdir, filename);
            try
            {
                return new FileInfo(path);
            }
            catch (Exception) {}

            return null;
        }

        public List<FileInfo> GetFilesFrom(string subdir,
                                             string searchPattern,
                                             SearchOption options)
        {
            // Directory.GetFiles sits outside any try, so a missing directory raises to the
            // caller; only individual FileInfo failures are skipped.
            var filePaths = Directory.GetFiles(Path.Combine(temporaryDirPath, subdir),
                                               searchPattern, options);
            var files = new List<FileInfo>();
            foreach (var filePath in filePaths)
            {
                try {
                    files.Add(new FileInfo(filePath));
                } catch (Exception) {}
            }

            return files;
        }

        /// <summary>
        /// Tracks the files this manager wrote, keyed by relative path. Only files in here are
        /// deleted one by one during Clear.
        /// </summary>
        private class ResourcesRegister
        {
            private class Data
            {
                public FileInfo Info { get; set; }
                /// <summary>
                /// MD5 of the buffer as passed to Write, not of the file re-read from disk.
                /// </summary>
                public byte[] Hash { get; set; }
            }

            private Dictionary<string, Data> resources = new Dictionary<string, Data>();
            /// <summary>
            /// Returns a copy of the keys, so DeleteAll can remove entries from the dictionary
            /// while iterating without invalidating the enumeration.
            /// </summary>
            public List<string> Keys => new List<string>(resources.Keys);

            public Log Delete(string key)
            {
                Func<Log.Status.Type, Log.Message.Type, FileInfo, Log> 
                     create = (status, message, fileInfo) => new Log()
                {
                    ObjectType = Log.Object.Type.File,
                    OperationType = Log.Operation.Type.Delete,
                    StatusType = status,
                    MessageType = message,
                    ResourceInfo = fileInfo
                };
                if (!resources.ContainsKey(key))
                    return create(Log.Status.Type.Failure, Log.Message.Type.RegisterNotFound, null);

                var fileInfo = resources[key].Info;
                if (!CurrentUserSecurity.HasFileAccess(fileInfo.FullName, FileSystemRights.Delete))
                    return create(Log.Status.Type.Failure, Log.Message.Type.InvalidPermission,
                                  fileInfo);
                // The entry is removed only after File.Delete returns, so a failed delete keeps it
                // registered for a later attempt. File.Delete does not throw for an
                // already-missing file, so such an entry is simply unregistered as a success.
                try
                {
                    File.Delete(fileInfo.FullName);
                    resources.Remove(key);
                }
                catch (Exception)
                {
                    return create(Log.Status.Type.Failure, Log.Message.Type.IOError, fileInfo);
                }

                return create(Log.Status.Type.Success, Log.Message.Type.None, fileInfo);
            }

            public Logs DeleteAll()
            {
                var logs = new Logs();
                // Each key is attempted even after earlier failures.
                Keys.ForEach((key) =>
                {
                    var log = Delete(key);
                    logs.Add(log);
                });
                return logs;
            }

            public Log Write(string key, string path, string filename, byte[] buffer)
            {
                    Func<Log.Status.Type, Log.Message.Type, FileInfo,
                         Log> create = (status, message, fileInfo) => new Log()
                         {
                             ObjectType = Log.Object.Type.File,
                             OperationType = Log.Operation.Type.Write,
                             StatusType = status,
                             MessageType = message,
                             ResourceInfo = fileInfo
                         };
                // A duplicate key is refused before the disk is touched. The log carries no file
                // info, so the earlier registration is left intact.
                if (resources.ContainsKey(key))
                    return create(Log.Status.Type.Failure,
                                  Log.Message.Type.RepeatedRegister, null);

                if (!CurrentUserSecurity.HasDirAccess(path, FileSystemRights.WriteData))
                    return create(Log.Status.Type.Failure,
                                  Log.Message.Type.InvalidPermission, null);

                var filePath = Path.Combine(path, filename);
                FileInfo info = null;
                try
                {
                    using (var memory = new MemoryStream(buffer))
                    {
                        // FileMode.CreateNew throws if the file already exists, so an unregistered
                        // file of the same name yields IOError instead of being overwritten. An
                        // empty buffer produces an empty file.
                        using (var fileStream = new FileStream(filePath, FileMode.CreateNew))
                            for (int i = 0; i < memory.Length; i++)
                                fileStream.WriteByte((byte)memory.ReadByte());
                    }

                    info = new FileInfo(filePath);
                }
                catch (Exception)
                {
                    return create(Log.Status.Type.Failure, Log.Message.Type.IOError, info);
                }

                // The registration happens only after a successful write, so failed writes never
                // appear in DeleteAll.
                Data register = new Data() { Info = info };
                using (MD5 md5Hash = MD5.Create())
                {
                    register.Hash = md5Hash.ComputeHash(buffer);
                }

                resources.Add(key, register);

                return create(Log.Status.Type.Success, Log.Message.Type.None, info);
            }
        }

    }
}
