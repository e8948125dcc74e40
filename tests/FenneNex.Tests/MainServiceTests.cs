/*
 * Checks MainService through a container holding the real models and services it imports, and
 * reads their state back from the same shared instances. xUnit makes a new class instance for each
 * test, so each test gets its own container and fresh models.
 */
using FenneNex.live;
using System.ComponentModel.Composition.Hosting;
using Xunit;

namespace FenneNex.Tests
{
    public class MainServiceTests
    {
        private readonly CompositionContainer container = new CompositionContainer(new TypeCatalog(
            typeof(AppConfig), typeof(EOBrowser), typeof(MainModel), typeof(ClassRoomModel), typeof(ClassRoomService),
            typeof(ClassPlayBackModel), typeof(ClassPlayBackService), typeof(MainService)));

        [Fact]
        public void GotoClassRoomPageSetsTheTitleLineMicIconsAndTitleBar()
        {
            MainService mainService = container.GetExportedValue<MainService>();
            ClassRoomModel room = container.GetExportedValue<ClassRoomModel>();

            // With parts of 19 and 39 characters the three parts are joined by four spaces, and a
            // small-class student sees the enabled mic icon.
            mainService.GotoClassRoomPage(new string('t', 19), new string('c', 39), "数学", "10:00-11:00", 7, 8, 9, 10, "1", RoleType.smallStudent);
            Assert.Equal(new string('t', 19) + "    " + new string('c', 39) + "    数学", room.courseTimeNm);
            Assert.Equal("10:00-11:00", room.timeperiod);
            Assert.Equal("Visible", room.micEnVisibility);
            Assert.Equal("Hidden", room.micDisVisibility);
            Assert.Equal("Hidden", room.visibility);
            Assert.Equal("../classRoom/ClassRoomTitleBar.xaml", container.GetExportedValue<MainModel>().TitleBarSource);
            // lessonTimeId comes from the third of the four numbers.
            Assert.Equal(9, mainService.lessonTimeId);

            // One more character in each of the first two parts drops the separator to three
            // spaces, and a large-class teacher gets neither mic icon.
            mainService.GotoClassRoomPage(new string('t', 20), new string('c', 40), "语文", "", 7, 8, 9, 10, "1", RoleType.largeTeacher);
            Assert.Equal(new string('t', 20) + "   " + new string('c', 40) + "   语文", room.courseTimeNm);
            Assert.Equal("Hidden", room.micEnVisibility);
            Assert.Equal("Hidden", room.micDisVisibility);
        }

        [Fact]
        public void SetMicStatusShowsExactlyOneMicIcon()
        {
            MainService mainService = container.GetExportedValue<MainService>();
            ClassRoomModel room = container.GetExportedValue<ClassRoomModel>();

            // 0 shows only the disabled icon, 1 only the enabled one.
            mainService.setMicStatus(0);
            Assert.Equal("Hidden", room.micEnVisibility);
            Assert.Equal("Visible", room.micDisVisibility);

            mainService.setMicStatus(1);
            Assert.Equal("Visible", room.micEnVisibility);
            Assert.Equal("Hidden", room.micDisVisibility);
        }

        [Fact]
        public void GotoPlayBackPageSetsThePlaybackTitleAndTitleBar()
        {
            // The playback title is kept exactly as given.
            container.GetExportedValue<MainService>().GotoPlayBackPage("第3课次");
            Assert.Equal("第3课次", container.GetExportedValue<ClassPlayBackModel>().courseTimeNm);
            Assert.Equal("../classPlayBack/ClassPlayBackTitleBar.xaml", container.GetExportedValue<MainModel>().TitleBarSource);
        }
    }
}
