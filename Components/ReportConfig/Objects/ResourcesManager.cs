/*
 * Extracts embedded .resx resources to files under temporaryDirPath and works out where each one
 * lands. A resource key carries the file name and the extension split by "__", so "STModel__xsl"
 * becomes STModel.xsl. The subdirectory comes from the resource class's namespace below
 * Components.ReportConfig.Resources. GetFileInfo only computes a path, so the file exists only
 * after LoadResourcesFrom has run for the same resource type.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Linq;

namespace Components.ReportConfig.Objects
{
  public class ResourcesManager : FileManager
  {
    private static readonly string SuffixSeparator = "__";

    /// <summary>
    /// Strings are written as UTF-8 and bitmaps are re-encoded in their own format. Anything else
    /// goes through as a byte array, which gives null for other types.
    /// </summary>
    private static byte[] GetByteArray(object obj)
    {
      var type = obj.GetType();
      if (type == typeof(string))
      {
        return Encoding.UTF8.GetBytes(obj as string);
      }
      else if (type == typeof(Bitmap))
      {
        byte[] data = null;
        using (var stream = new MemoryStream())
        {
          var bitmap = obj as Bitmap;
          bitmap.Save(stream, bitmap.RawFormat);
          data = stream.ToArray();
        }
        
        return data;
      }

      return obj as byte[];
    }

    private static string GetFilename(DictionaryEntry entry)
    {
      string key = entry.Key.ToString();
      int separator = key.LastIndexOf(SuffixSeparator);
      // Splits at the last "__". A key without one keeps its whole name, and GetSuffix then falls
      // back to "txt".
      string filename = separator < 0 ? key : key.Substring(0, separator);
      return string.Format("{0}.{1}", filename, GetSuffix(entry));
    }

    private static string GetSubDirFromNamespace(ResourceManager manager)
    {
      // For example, BaseName "Components.ReportConfig.Resources.DR60.driver_1_0.Resources" loses
      // the prefix, giving "DR60.driver_1_0.Resources". Dropping the last segment then leaves
      // DR60/driver_1_0.
      var baseNamespace = typeof(AbstractReport).Namespace + ".Resources.";
      var subNamespace = manager.BaseName.Replace(baseNamespace, "");
      var splitedsubNamespace = subNamespace.Split('.').ToList();
      splitedsubNamespace.RemoveAt(splitedsubNamespace.Count - 1);
      return Path.Combine(splitedsubNamespace.ToArray());
    }

    private static string GetSuffix(DictionaryEntry entry)
    {
      var key = entry.Key.ToString();
      int index = key.LastIndexOf(SuffixSeparator);
      if (index < 0)
      {
        var message = string.Format("Unable to find type of file (suffix) from resource: {0}", key);
        (new DefaultTraceListener() { TraceOutputOptions = TraceOptions.None }).Fail(message);
        return "txt";
      }
      return key.Substring(index + SuffixSeparator.Count());
    }

    protected FileInfo GetFileInfo<T>(string resourceKey)
    {
      var manager = GetResourceManager<T>();
      // The key must exist in the set. Otherwise Find returns a default entry whose null Key makes
      // GetFilename fail.
      var entry = manager.GetResourceSet(CultureInfo.InvariantCulture, true, false)
        .Cast<DictionaryEntry>().ToList().
        Find(delegate(DictionaryEntry item)
        {
          return item.Key.ToString() == resourceKey;
        });

      return new FileInfo(Path.Combine(temporaryDirPath, GetSubDirFromNamespace(manager), GetFilename(entry)));
    }

    protected string GetSubDirFromNamespace<T>()
    {
      return GetSubDirFromNamespace(GetResourceManager<T>());
    }

    private ResourceManager GetResourceManager<T>()
    {
      var flags = BindingFlags.Static | BindingFlags.NonPublic;
      // Resource classes generated from .resx files expose their ResourceManager as a non-public
      // static property, so it is read through reflection.
      return typeof(T).GetProperty("ResourceManager", flags).GetValue(null, null) as ResourceManager;
    }

    protected void LoadResourcesFrom<T>()
    {
      var resx = GetResourceManager<T>();
      var set = resx.GetResourceSet(CultureInfo.InvariantCulture, true, false);
      
      string subDir = GetSubDirFromNamespace(resx);

      foreach (DictionaryEntry entry in set)
      {
        var obj = resx.GetObject(entry.Key.ToString(), CultureInfo.InvariantCulture);
        Write(subDir, GetFilename(entry), GetByteArray(obj));
      }
    }
  }
}
