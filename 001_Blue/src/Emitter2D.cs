using Microsoft.Xna.Framework;

/// <summary>
/// Callbacks that receive the emitter or particle they concern.
/// </summary>
internal delegate void Emitter2DEvent(Emitter2D e);
internal delegate void Particle2DEvent(Particle2D p);
