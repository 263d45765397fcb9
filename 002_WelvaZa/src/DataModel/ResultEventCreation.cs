/*
 * Holds the outcome of a cabinet event send, meaning which of three cases applied and the camera
 * name used, and turns it into the text that the cabinet state log line includes.
 */
using System;

namespace WelvaZa.DataModel
{
    public class ResultEventCreation
    {
        public enum Reult
        {
            Event_with_camera = 0,
            Event_without_camera = 1,
            NoEvent = 2
        }
        public Reult FunctionResult { get; set; }
        public String CameraName { get; set; }

        public ResultEventCreation(Reult functionResult, String cameraName)
        {
            FunctionResult = functionResult;
            CameraName = cameraName;
        }

        /// <summary>
        /// A value outside the three cases gives an empty string, and CameraName appears only in
        /// the with-camera text.
        /// </summary>
        public String PrintResult()
        {
            string returnData = "";
            switch (FunctionResult)
            {
                case Reult.Event_with_camera:
                    returnData = "Create event, camera configured[" + CameraName + "]";
                    break;
                case Reult.Event_without_camera:
                    returnData = String.Format("Create event, no camera condfigured");
                    break;
                case Reult.NoEvent:
                    returnData = String.Format("Event not managed");
                    break;
            }
            return returnData;
        }
    }
}
