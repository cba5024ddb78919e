/*
 * Tests of Theme, a panel that holds a list of graph items, a background video path and nested
 * themes. A helper builds a 100 by 100 panel with a clip path and two items. The tests check how a
 * background picture takes over an item and drops the video, how paths move under a new folder,
 * how the split type fills the clip slots, which data names a panel accepts, how data items are
 * found, how fonts are resolved, and that a clone shares no items with its source.
 */
using System.Drawing;
using ThemeEngine;
using Xunit;

namespace Tests
{
    public class ThemeTests
    {
        /// <summary>
        /// Two items plus a set video path let each test see which item a background change touches
        /// and whether the video survives.
        /// </summary>
        private static Theme Panel(GraphItem first, GraphItem second)
        {
            var theme = new Theme(100, 100) { videoPath = "clip.mp4" };
            theme.GraphList.Add(first);
            theme.GraphList.Add(second);
            return theme;
        }

        [Fact]
        public void SetBackImg_ReplacesFirstPictureAndVideo_OrWithSetIgnoreOnlyRaisesFlag()
        {
            var image = new GraphImage { posX = 5, posY = 6, O_bitmap = new Bitmap(1, 1) };
            var later = new GraphImage();
            Theme theme = Panel(image, later);
            var picture = new Bitmap(4, 4);

            // With setIgnore only the item's flag is raised: no bitmap is set and the video path
            // is kept.
            theme.SetBackImg(picture, setIgnore: true);
            Assert.True(image.ignoreImgVideoMode);
            Assert.Null(image.bitmap);
            Assert.Equal("clip.mp4", theme.videoPath);

            // Without setIgnore the first GraphImage takes the picture, loses its flag and its
            // O_bitmap, the second image is left alone, the video is cleared, and resetPos moves
            // the image to 0,0.
            theme.SetBackImg(picture, resetPos: true);
            Assert.False(image.ignoreImgVideoMode);
            Assert.Same(picture, image.bitmap);
            Assert.Null(image.O_bitmap);
            Assert.Null(later.bitmap);
            Assert.Null(theme.videoPath);
            Assert.Equal(new[] { 0, 0 }, new[] { image.posX, image.posY });

            var animation = new GraphAnimation { S_bitmap = new Bitmap(1, 1) };
            // The first item is a plain GraphItem, so the picture skips it and goes to the
            // GraphAnimation after it, which drops its S_bitmap.
            theme = Panel(new GraphItem(), animation);
            theme.SetBackImg(picture);
            Assert.Same(picture, animation.bitmap);
            Assert.Null(animation.S_bitmap);
            Assert.Null(theme.videoPath);
        }

        [Fact]
        public void SetBackImgByVideoNail_KeepsVideoAndMovesPictureToOrigin()
        {
            var image = new GraphImage { posX = 5, posY = 6 };
            Theme theme = Panel(image, new GraphImage());
            var nail = new Bitmap(4, 4);

            // Unlike SetBackImg, a video thumbnail keeps the video: the image gets the thumbnail,
            // the ignore flag and position 0,0.
            theme.SetBackImgByVideoNail(nail);

            Assert.Same(nail, image.bitmap);
            Assert.True(image.ignoreImgVideoMode);
            Assert.Equal(new[] { 0, 0 }, new[] { image.posX, image.posY });
            Assert.Equal("clip.mp4", theme.videoPath);
        }

        [Fact]
        public void UpdatePath_MovesThemeAndVideoFileUnderNewFolder()
        {
            var theme = new Theme { name = "t1", videoPath = "C:\\a\\clip.mp4" };
            // The theme folder becomes the new root plus the theme name, and the video keeps only
            // its file name: C:\a\clip.mp4 becomes D:\t\clip.mp4.
            theme.UpdatePath("D:\\t\\");
            Assert.Equal("D:\\t\\t1", theme.themePath);
            Assert.Equal("D:\\t\\clip.mp4", theme.videoPath);
        }

        [Fact]
        public void SplitType_FillsClipSlots()
        {
            // ImgH264Bytes is set to null first, so the three slots seen afterwards come from the
            // SplitType setter; Dual fills the first two.
            var theme = new Theme { ImgH264Bytes = null, SplitType = SplitTypes.Dual };
            Assert.Equal(3, theme.ImgH264Bytes.Count);
            Assert.NotNull(theme.ImgH264Bytes[0]);
            Assert.NotNull(theme.ImgH264Bytes[1]);
            Assert.Null(theme.ImgH264Bytes[2]);

            theme.SplitType = SplitTypes.Triple;
            Assert.All(theme.ImgH264Bytes, Assert.NotNull);

            // With None no slot holds a clip.
            theme.SplitType = SplitTypes.None;
            Assert.All(theme.ImgH264Bytes, Assert.Null);
        }

        [Fact]
        public void AcceptDataList_DependsOnPanelTypeAndName()
        {
            // Accepted names depend on both panel type and name: this bar panel gets 17,
            // WATERTEMPF among them, but not CPUFAN, which the text panel does accept.
            var bar = new Theme { ModularType = ModularTypes.D2C2, name = "Bar 1" };
            Assert.Equal(17, bar.AcceptDataList.Count);
            Assert.Contains("WATERTEMPF", bar.AcceptDataList);
            Assert.DoesNotContain("CPUFAN", bar.AcceptDataList);

            var text = new Theme { ModularType = ModularTypes.TextGraphic, name = "Text 1" };
            Assert.Equal(34, text.AcceptDataList.Count);
            Assert.Contains("CPUFAN", text.AcceptDataList);

            // WireLessLcd accepts exactly these four names in this order, and General accepts
            // none.
            Assert.Equal(new[] { "CPUTEMP", "CPULOAD", "GPUTEMP", "GPULOAD" }, new Theme { ModularType = ModularTypes.WireLessLcd }.AcceptDataList);
            Assert.Empty(new Theme { ModularType = ModularTypes.General }.AcceptDataList);
        }

        [Fact]
        public void GetDataFromList_FirstMatchByNameAndSubName()
        {
            var first = Items.Text("Data", "TIME", "1", Color.White);
            var second = Items.Text("Data", "TIME", "2", Color.White);
            // Both items are named TIME and only the second has a SubName, so a lookup by name
            // alone gives the first and one with the SubName must skip past it.
            second.m_data.SubName = "h:m";
            Theme theme = Panel(new GraphItem(), first);
            theme.GraphList.Add(second);

            Assert.Same(first.m_data, theme.GetDataFromList("TIME"));
            Assert.Same(second.m_data, theme.GetDataFromList("TIME", "h:m"));
            Assert.Null(theme.GetDataFromList("DATE"));
        }

        [Fact]
        public void LoadFont_FindsBundledFont_AndListsMissingFontOnce()
        {
            var bundled = Items.Text("Text", "StaticText", "a", Color.White);
            bundled.fontConfig.name = "Noto Sans";
            var missing = Items.Text("Text", "StaticText", "b", Color.White);
            missing.fontConfig.name = "No Such Font";
            // The missing font sits on two items, one a clone, to check that needFontList names it
            // only once.
            var missingAgain = missing.Clone();
            Theme theme = Panel(bundled, missing);
            theme.GraphList.Add(missingAgain);

            // LoadFont gives each item its font, marks those it cannot resolve as uninstalled and
            // collects their names.
            theme.LoadFont();

            Assert.Equal("Noto Sans", bundled.fontConfig.font.Name);
            Assert.False(bundled.fontConfig.uninstalled);
            Assert.True(missing.fontConfig.uninstalled);
            Assert.Equal(new[] { "No Such Font" }, theme.needFontList);
        }

        [Fact]
        public void Clone_CopiesItemsAndNestedThemes()
        {
            Theme theme = Panel(Items.Text("Text", "StaticText", "a", Color.White), new GraphItem());
            theme.ThemeList = new System.Collections.Generic.List<Theme> { Panel(Items.Text("Data", "CPULOAD", "1", Color.White), new GraphItem()) };

            // Changes to the clone's text, font size and a nested theme's item must leave the
            // original untouched; 20 is the size the original item was made with.
            var clone = (Theme)theme.Clone();
            clone.GraphList[0].m_data.Value = "b";
            clone.GraphList[0].fontConfig.size = 99;
            clone.ThemeList[0].GraphList[0].m_data.Value = "2";

            Assert.NotSame(theme.GraphList[0], clone.GraphList[0]);
            Assert.Equal("a", theme.GraphList[0].m_data.Value);
            Assert.Equal(20, theme.GraphList[0].fontConfig.size);
            Assert.Equal("1", theme.ThemeList[0].GraphList[0].m_data.Value);
        }
    }
}
