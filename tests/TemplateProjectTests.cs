/*
 * Exercises the VelreRia template and project JSON models: loading the template file, writing and
 * reloading a project, looking up zones, comparing signal maps and printing result codes.
 * GarnoTroTemplate.LoadFromFile runs first in the project tests, because project boards and zones
 * fall back to template signal maps. The expected text "Line alarm" comes from the template board
 * with part number 1. GarnoTroProject keeps its project in a static field, so each test that
 * changes it either reloads it from file or replaces it outright.
 */
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using VelreRia;
using VelreRia.DataModel.Project;
using VelreRia.DataModel.Template;
using VelreRia.Model.Project;
using Xunit;

namespace WelvaZa.Tests
{
    /// <summary>
    /// Template/project JSON: the shipped template, the project file round trip and the signal-map rules.
    /// </summary>
    public class TemplateProjectTests
    {
        /// <summary>
        /// Location of the project file, in a folder beside the assembly that holds
        /// GarnoTroProject; WriteProject_ToFile writes it and the finally block below deletes it.
        /// </summary>
        private static string ProjectFile => Path.Combine(Path.GetDirectoryName(typeof(GarnoTroProject).Assembly.Location), @"VelreRia\\Project", "GarnoTroProject.json");

        /// <summary>
        /// Init runs before Alarm.Signal1 is set, and only alarm signal 1 receives text.
        /// </summary>
        private static Template_BoardSignalMap Map(string alarm1)
        {
            var map = new Template_BoardSignalMap();
            map.Init();
            map.Alarm.Signal1.Description = alarm1;
            return map;
        }

        [Fact]
        public void Template_LoadsShippedFile()
        {
            var template = GarnoTroTemplate.LoadFromFile();

            Assert.Equal("1.0", template.Version);
            Assert.Contains(template.Boards, b => b.PartNumber == 1);
            // GetLevel takes a signal type and a signal number and returns that signal's
            // description.
            Assert.Equal("Line alarm", template.Boards.Find(b => b.PartNumber == 1).SignalMap.GetLevel(SignalType.alarm, 1));
        }

        [Fact]
        public void Project_WriteThenLoad_KeepsCustomMapAndAddsTemplateBoards()
        {
            // The template is loaded first, so the reloaded project can attach TemplateSignalMap
            // and add the template boards it lacks.
            GarnoTroTemplate.LoadFromFile();
            var project = new Project();
            project.Boards.Add(new Project_Board { PartNumber = 1, Name = "Line board", SignalMap = Map("Custom alarm") });
            var server = new Project_Server(3);
            // Zone 7 on part 1 has no map of its own; the assertions below expect it to use the
            // template's "Line alarm", not the project board's "Custom alarm".
            server.Zones.Add(new Project_Zone(1, 7));
            project.Servers.Add(server);
            try
            {
                Assert.True(GarnoTroProject.WriteProject_ToFile(project));
                var loaded = GarnoTroProject.LoadFromFile();

                // The project board keeps its custom map, and TemplateSignalMap holds the
                // template's text beside it; board 2 appears only through the template, so its
                // SignalMap is null.
                Assert.Equal("Custom alarm", loaded.Boards.Find(b => b.PartNumber == 1).SignalMap.GetLevel(SignalType.alarm, 1));
                Assert.Equal("Line alarm", loaded.Boards.Find(b => b.PartNumber == 1).TemplateSignalMap.GetLevel(SignalType.alarm, 1));
                Assert.Contains(loaded.Boards, b => b.PartNumber == 2 && b.SignalMap == null);
                Assert.Equal("Line alarm", loaded.Servers[0].Zones[0].GetSignalMapUsed().GetLevel(SignalType.alarm, 1));
            }
            finally
            {
                // The written file is deleted and the static project is reloaded, so this test's
                // data does not stay in memory.
                File.Delete(ProjectFile);
                GarnoTroProject.LoadFromFile();
            }
        }

        [Fact]
        public void ReadProjectZone_FindsStoredZone_OtherwiseReturnsRefreshedNewOne()
        {
            GarnoTroTemplate.LoadFromFile();
            // The static project is replaced directly, so ReadProject_Zone searches only what this
            // test adds.
            GarnoTroProject.project = new Project();
            var server = new Project_Server(3);
            var stored = new Project_Zone(2, 7) { SignalMap = Map("Stored") };
            server.Zones.Add(stored);
            GarnoTroProject.project.Servers.Add(server);

            // The arguments are server id, zone id and part number; the stored zone was built as
            // part 2, zone 7, so the same instance comes back.
            Assert.Same(stored, GarnoTroProject.ReadProject_Zone(3, 7, 2));

            // The same server and zone with part 1 finds no match, so a new zone is returned that
            // uses the template map of part 1.
            var otherPart = GarnoTroProject.ReadProject_Zone(3, 7, 1);
            Assert.NotSame(stored, otherPart);
            Assert.Equal("Line alarm", otherPart.GetSignalMapUsed().GetLevel(SignalType.alarm, 1));

            // With an unknown server and part the new zone has no map to fall back on, so GetLevel
            // gives null, and server 9 is not added to the project.
            var unknownBoard = GarnoTroProject.ReadProject_Zone(9, 1, 99);
            Assert.Null(unknownBoard.GetSignalMapUsed().GetLevel(SignalType.alarm, 1));
            Assert.DoesNotContain(GarnoTroProject.project.Servers, s => s.ServerId == 9);
        }

        [Fact]
        public void SignalMap_GetLevelAndEqualsRules()
        {
            var map = Map("A1");
            map.Alarm.Signal15.Description = "A15";

            // Signals 0 and 16 lie outside the map and give an empty string; tamper 1 of an
            // initialized map gives null, and fault 1 of a map that was never initialized gives an
            // empty string.
            Assert.Equal("A15", map.GetLevel(SignalType.alarm, 15));
            Assert.Equal("", map.GetLevel(SignalType.alarm, 0));
            Assert.Equal("", map.GetLevel(SignalType.alarm, 16));
            Assert.Null(map.GetLevel(SignalType.tamper, 1));
            Assert.Equal("", new Template_BoardSignalMap().GetLevel(SignalType.fault, 1));

            var same = Map("A1");
            same.Alarm.Signal15.Description = "A15";
            // An empty fault 3 description still leaves the maps equal, while changing "A15" to
            // "a15" breaks equality, so the comparison is case-sensitive.
            same.Fault.Signal3.Description = "";
            Assert.True(map.Equals(same));
            same.Alarm.Signal15.Description = "a15";
            Assert.False(map.Equals(same));
            Assert.False(map.Equals(null));

            // Maps read from a template may lack signals or whole sections: a missing one equals only a missing one.
            const string fewSignals = "{\"alarm\":{\"1\":{\"description\":\"A1\"}},\"tamper\":{},\"fault\":{}}";
            const string noSections = "{\"alarm\":{\"1\":{\"description\":\"A1\"}}}";
            // A map read with only alarm 1 equals another map read the same way but not an
            // initialized one, whether tamper and fault are empty objects or absent.
            Assert.True(JsonConvert.DeserializeObject<Template_BoardSignalMap>(fewSignals).Equals(JsonConvert.DeserializeObject<Template_BoardSignalMap>(fewSignals)));
            Assert.False(JsonConvert.DeserializeObject<Template_BoardSignalMap>(fewSignals).Equals(Map("A1")));
            Assert.True(JsonConvert.DeserializeObject<Template_BoardSignalMap>(noSections).Equals(JsonConvert.DeserializeObject<Template_BoardSignalMap>(noSections)));
            Assert.False(JsonConvert.DeserializeObject<Template_BoardSignalMap>(noSections).Equals(Map("A1")));
        }

        [Fact]
        public void Print_NamesKnownCodeAndMarksUnknownOne()
        {
            // Print gives a known code's constant name, and for an unknown number the number
            // followed by a note.
            Assert.Equal("NOSIG", TObbevoConstants.Print(TObbevoConstants.GARNOTRO_NOSIG));
            Assert.Equal("10023 (value not defined in the map)", TObbevoConstants.Print(10023));
        }
    }
}
