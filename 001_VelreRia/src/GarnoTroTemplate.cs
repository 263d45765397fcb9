/*
 * Loads the shared Template from a JSON file under the executing assembly's folder into a static
 * property. It falls back to an empty Template when the file is absent or unreadable, and no
 * method here writes the file back.
 */
using VelreRia.DataModel.Template;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace VelreRia
{
    public static class GarnoTroTemplate
    {
        private static string TemplateFilePath = @"VelreRia\Template\GarnoTroTemplate.json";

        public static Template Template { get; set; }

        public static Template LoadFromFile()
        {
            // Set before reading, so a missing file or a failed parse leaves an empty Template in
            // place of any earlier one.
            Template = new Template();

            try
            {
                string filePath = _GetFilePath();
                if (File.Exists(filePath)) //Verify if there is a file in the assembly directory
                    Template = JsonConvert.DeserializeObject<Template>(File.ReadAllText(filePath));
            }
            catch (Exception e)
            { Console.Write(e.ToString()); }

            return Template; 
        }

        private static string _GetFilePath()
        {
            string assemblydirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filePath = Path.Combine(assemblydirPath, TemplateFilePath);
            return filePath;
        }

    }
}
