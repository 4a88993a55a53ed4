/*
 * Shared contract for objects that write themselves into a BitWriter.
 */
namespace SoundBdmvEditor {
  interface IDorvirel {
    void Mux(BitWriter bw);
  }
}
