/*
 * Plays a new game from the start button: the name prompt appears after 10 s, confirming an empty
 * name shows text 1039, and the name Lord opens the main panel with 500 gold and the start panel
 * hidden.
 */
using Xunit;

public class NewGameTests : Play
{
    [Fact]
    public void NameEntryRefusesEmptyThenStartsWithGold()
    {
        Do("click Canvas/StarPanel/btnPanel/StartBtn", "wait 10");
        Assert.Equal("Now, my Lord, what is your name?", Text("Canvas/StarPanel/showAnima/Text4"));
        Do("click Canvas/StarPanel/inputPanel/QDBtn");
        Assert.Equal(LanguageControy.GetTxt("1039"), Text("Canvas/PanelAnima/animaPanel/animaText"));
        Do("type Canvas/StarPanel/inputPanel/nInput Lord", "click Canvas/StarPanel/inputPanel/QDBtn");
        Assert.Equal("Lord", Text("Canvas/MainPanel/nameT"));
        Assert.Equal("500", Text("Canvas/MainPanel/coinT"));
        Assert.Equal("Canvas/StarPanel is hidden", Do("show Canvas/StarPanel").Trim());
    }
}
