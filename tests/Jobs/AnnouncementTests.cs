/*
 * End-to-end tests of the announcement screens. Each test starts a fresh Club and a Phone, signs
 * in, then sends text commands through Do and searches the returned screen dump. They cover the
 * news list and its star toggle, a deep link into the categories and a tag filter, a PDF opened in
 * the preview, and a picture shown full screen.
 */
using Member.Tests.Support;
using Xunit;

namespace Member.Tests.Jobs
{
    public class AnnouncementTests
    {
        /// <summary>
        /// This is the "link" command for the categories deep link. One test appends a sub-path to
        /// it to jump straight to a single announcement.
        /// </summary>
        const string Link = "link https://app.club.example/#/home/my-development/announcement-categories";

        [Fact]
        public void TheNewsListOpensAnAnnouncementWhoseStarIsKept()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var news = phone.Do("tap BrasaliaNavigationBarMenu", "tap News");
            Assert.Contains("- Summer timetable", news);
            Assert.Contains("Twelve new bikes", phone.Do("tap New spin bikes"));
            // The star turns filled after a tap and is still filled after leaving and reopening
            // the announcement, so the state is kept and not only drawn. Tapping the filled star
            // and reopening shows the plain star again.
            Assert.Contains("[icon ToolbarStarFilledButton]", phone.Do("tap ToolbarStarButton"));
            Assert.Contains("[icon ToolbarStarFilledButton]", phone.Do("back", "tap New spin bikes"));
            Assert.Contains("[icon ToolbarStarButton]", phone.Do("tap ToolbarStarFilledButton", "back", "tap New spin bikes"));
            // Another announcement carries a video, shown as a document line whose file name ends
            // in .mp4.
            Assert.Matches(@"document: \w+\.mp4", phone.Do("back", "tap Yoga for beginners"));
        }

        [Fact]
        public void ALinkOpensTheCategoriesAndACategorysAnnouncements()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var categories = phone.Do(Link);
            Assert.Contains("- Timetables", categories);
            Assert.Contains("[Beginner]", phone.Do("tap Club news"));
            // Tapping the tag filters the list: the tagged announcement stays and an untagged one
            // is dropped.
            var list = phone.Do("tap Beginner");
            Assert.Contains("- New spin bikes", list);
            Assert.DoesNotContain("Summer timetable", list);
        }

        [Fact]
        public void APdfAnnouncementOpensInTheDocumentPreview()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            var preview = phone.Do(Link + "/overview/2/announcements/index/show/2");
            Assert.Contains("== Summer timetable", preview);
            Assert.Matches(@"document: \w+\.pdf", preview);
        }

        [Fact]
        public void AnAnnouncementsPictureOpensFullScreen()
        {
            using var club = new Club();
            using var phone = new Phone(club);
            phone.SignIn();

            phone.Do("tap BrasaliaNavigationBarMenu", "tap News", "tap New spin bikes");
            // The image is tapped by its cache path. The full-screen view hides the announcement
            // text until the back button returns to it.
            var picture = phone.Do("tap cache/images");
            Assert.Contains("[icon BackButton.svg]", picture);
            Assert.DoesNotContain("New spin bikes", picture);
            Assert.Contains("Twelve new bikes", phone.Do("tap BackButton"));
        }
    }
}
