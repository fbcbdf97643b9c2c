// The three scenes, built in code: what the scripts find by path or hold in fields.
static partial class Scenes
{
}
