/*
 * Runs Example.Program.Main with the console captured and checks its printed milestones: the
 * purchase reward, the battle scene, the attack stance, a skill use, the winner and dialog, a
 * chest, and the return to the menu.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class ExampleTests : EngineTest
    {
        [Fact]
        public void TheExampleStartsTheGameAndPlaysOneBattleBackToTheMenu()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Example.Program.Main();
            }
            finally
            {
                Console.SetOut(console);
            }

            var text = output.ToString();
            Assert.Contains("purchase rewarded: gold x200, helmet x1", text);
            Assert.Contains("scene loaded: battle", text);
            Assert.Contains("attack stance: attack 44", text);
            Assert.Contains("skill used: shield_blast, cooldown 8 s", text);
            Assert.Matches("winner: the (player's|other) team after \\d+ s; dialog (victory|defeat)", text);
            Assert.Contains("chest opened: gold x", text);
            Assert.Matches("scene loaded: menu\\s+back to the menu: gold \\d+", text);
        }
    }
}
