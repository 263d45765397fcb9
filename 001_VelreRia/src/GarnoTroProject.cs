/*
 * Holds one process-wide Project: it loads the Project from a JSON file in a folder under the
 * executing assembly's directory and writes it back there with Newtonsoft.Json. LoadFromFile
 * replaces the shared project and then initialises it, so it must run before ReadProject_Zone,
 * which reads project.Servers directly. GetProject supplies an empty Project on first use.
 * WriteProject_ToFile saves whichever instance it is given.
 */
using VelreRia.DataModel.Project;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VelreRia
{
    public static class GarnoTroProject
    {
        /// <summary>
        /// Relative to the assembly directory; _GetFolderPath combines the two.
        /// </summary>
        private static string ProjectFolderPath = @"VelreRia\\Project";
        private static string FileName = "GarnoTroProject.json";

        [JsonProperty("servers")]
        public static Project project { get; set; }


        /// <summary>
        /// Never returns null: a missing project is replaced by a new empty one, which is kept for
        /// later calls.
        /// </summary>
        public static Project GetProject()
        {
            if (project == null) project = new Project();
            return project;
        }

        /// <summary>
        /// Finds the server by Id, then the zone by both zone Id and part number. When either
        /// lookup fails it builds a new Project_Zone and calls Refresh on it. This method does not
        /// add that zone to the server's Zones, so a later call with the same key builds another
        /// one.
        /// </summary>
        public static Project_Zone ReadProject_Zone(ushort serverId, ushort zoneId, ushort partNumber)
        {
            // Reads project without a null check, so LoadFromFile or GetProject must already have
            // set it.
            var res_prj_srv = project.Servers.Where(x => x.ServerId == serverId).FirstOrDefault();
            if (res_prj_srv != null)
            {
                var res_prj_zone = res_prj_srv.Zones.Where(x => x.ZoneId == zoneId && x.PartNumber == partNumber).FirstOrDefault();
                if (res_prj_zone != null)
                {
                    return res_prj_zone;
                }
                else
                {
                    res_prj_zone = new Project_Zone(partNumber, zoneId);
                    res_prj_zone.Refresh();
                    return res_prj_zone;
                }
            }
            else //Create objects
            {
                var res_prj_zone = new Project_Zone(partNumber, zoneId);
                res_prj_zone.Refresh();
                return res_prj_zone;
            }
        }

        public static Project LoadFromFile()
        {
            // Reset first, so a missing file or a failed read leaves an empty Project rather than
            // the previous one. For example, malformed JSON throws inside the try, is written to
            // the console, and the method carries on with this empty instance.
            project = new Project();

            try
            {
                string filePath = _GetFilePath();
                // Text holding the JSON literal null deserializes to null; the GetProject call
                // below then replaces it before Init runs.
                if (File.Exists(filePath)) //Verify if there is a file in the assembly directory
                    project = JsonConvert.DeserializeObject<Project>(File.ReadAllText(filePath));
            }
            catch (Exception e)
            { Console.Write(e.ToString()); }

            //Inicializate properties
            GetProject().Init();

            return project;
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the file. Returns false only when an
        /// exception is caught; a null project writes nothing and still returns true.
        /// </summary>
        public static bool WriteProject_ToFile(Project _project)
        {
            try
            {
                if (_project != null)
                {
                    var filePath = _GetFilePath();
                    var folderPath = _GetFolderPath();

                    // CreateDirectory does nothing when the folder already exists, so it can run
                    // on every save.
                    Directory.CreateDirectory(folderPath);
                    // The using block disposes the writer, which flushes the JSON before true is
                    // returned.
                    using (StreamWriter file = File.CreateText(filePath))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        serializer.Serialize(file, _project);
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
                return false;
            }
        }


        private static string _GetFolderPath()
        {
            // Paths follow the DLL's location, not the current working directory.
            string assemblydirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string folderPath = Path.Combine(assemblydirPath, ProjectFolderPath);
            return folderPath;
        }

        private static string _GetFilePath()
        {
            return Path.Combine(_GetFolderPath(), FileName);
        }

    }
}
