/*
 * Loads the mod, hands a flagpole entity to its loader hook, enters the trigger with a player, and
 * updates the level until the area ends. The loop stops only once CompleteArea has set
 * SpotlightWipe.
 */
#:project ../src/MarioOneDashOne.csproj
// Plays the game's part: starts the mod and runs the flagpole ending.
using Celeste;
using Celeste.Mario.OneDashOne;
using Microsoft.Xna.Framework;

new MarioOneDashOneModule().Load();
var player = new Player { Position = new Vector2(1210, 0) };
var level = new Level { player };
var data = new EntityData { Name = "marioFlagpoleTrigger", Position = new Vector2(200, 0) };
Celeste.Mod.Everest.Events.Level.OnLoadEntity(level, null, new Vector2(1000, 0), data);
level.OfType<MarioFlagpoleTrigger>().Single().OnEnter(player);
while (level.SpotlightWipe == null) level.Update();
Console.WriteLine($"Area complete: {level.Completed}; player at x {player.Position.X}; music {Audio.CurrentMusic}");
