/*
 * Prepares the shared classroom model for a lesson. Init builds the title line and sets the
 * starting microphone icons. setMicStatus later switches between the two icons.
 */
using FenneNex.live;

using System.ComponentModel.Composition;

namespace FenneNex
{
    [Export]
    public class ClassRoomService
    {
        [Import]
        private ClassRoomModel classRoomModel { get; set; }


        public void Init(string courseTimeNm, string courseName, string subjectName, string timeperiod, string status,RoleType role)
        {
            // Cleared first, so a second Init replaces the previous lesson's title instead of
            // adding to it.
            classRoomModel.courseTimeNm = "";
            // Shorter text gets four spaces and longer text three. For example, an 18-character
            // time gets four spaces, while a 25-character one gets three.
            if (courseTimeNm.Length < 20)
            {
                classRoomModel.courseTimeNm += courseTimeNm + "    ";
            }
            else
            {
                classRoomModel.courseTimeNm += courseTimeNm + "   ";
            }
            if (courseName.Length < 40)
            {
                classRoomModel.courseTimeNm += courseName + "    ";
            }
            else
            {
                classRoomModel.courseTimeNm += courseName + "   ";
            }
            // The subject ends up in courseTimeNm, so the title line is time, course and subject.
            // The courseName and subjectName properties are left as they were.
            classRoomModel.courseTimeNm  += subjectName;
            classRoomModel.timeperiod = timeperiod;
            // Only the smallStudent role starts with the enabled-mic icon showing. Every other
            // role starts with both icons hidden.
            if (role == RoleType.smallStudent)
            {
                classRoomModel.micEnVisibility = "Visible";
                classRoomModel.micDisVisibility ="Hidden";
            }
            else
            {
                classRoomModel.micEnVisibility = "Hidden";
                classRoomModel.micDisVisibility = "Hidden";
            }
            // Hides the element bound to visibility whenever a lesson is set up.
            classRoomModel.visibility="Hidden";
        }

        public void setStatus(string status)
        {
         
        }
        /// <summary>
        /// A value of 1 shows the enabled icon. Any other value, including 0 or a negative, shows
        /// the disabled icon. Exactly one icon is visible after each call.
        /// </summary>
        public void setMicStatus(int type)
        {
            if (type == 1)
            {
                classRoomModel.micEnVisibility = "Visible";
                classRoomModel.micDisVisibility = "Hidden";
            }
            else
            {
                classRoomModel.micEnVisibility = "Hidden";
                classRoomModel.micDisVisibility = "Visible";
            }
        }
    }
}
