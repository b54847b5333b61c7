using UnityEngine;

public class AnimationUtils
{
    // Smoothed in and smoothed out value interpolation that slightly overshoots at both ends,
    // for more details see the response to this question:
    // from http://answers.unity3d.com/questions/149637/make-iphone-gui-slide-on-screen-with-easing.html
    public static float EaseInOutBack(float t, float s)
    {
        // Doubling t splits [0,1] into two halves. With this form f(0)=0, f(0.5)=0.5 and f(1)=1,
        // and s=0 gives a plain cubic ease with no overshoot.
        t *= 2.0f;
        if (t < 1.0f)
        {
            // The 1.525 scaling is applied in each half, so both ends overshoot by the same
            // amount.
            s *= 1.525f;
            return 0.5f * (t * t * ((s + 1.0f) * t - s));
        }
        t -= 2.0f;
        s *= 1.525f;
        return 0.5f * (t * t * ((s + 1) * t + s) + 2.0f);

    }

    // NOTE that this is from http://mathforum.org/kb/think.jspa?categoryID=99&threadID=2081351&messageID=7161726&edit=false
    // see link for proof of its equality to the F=kx used in spring equations
    public static float CriticallyDampedSpring(float target, float current, ref float velocity, float timeStep, float springConstant)
    {
        // Mass is taken as 1. Velocity is updated before position, so the step uses the new
        // velocity. For example, target 1, current 0, velocity 0, k 100 and step 0.01 give
        // velocity 1 and return 0.01. The caller must keep velocity between calls.
        float diff = target - current;
        float springForce = diff * springConstant;

        // this portion is whats comes from Damping coefficient factor D = 2 * sqrt(k)
        // see http://mathworld.wolfram.com/DampingFactor.html which says Damping factor is = D/(2 * sqrt(mass*stiffness)) where D is the damping coefficient
        // therefore dampening factor = damping coefficient * 1/(2 * sqrt(mass*stiffness)) for these calculations. 
        // then for critically damped D = 2 * sqrt(stiffness) = 2 * sqrt(k) where k = stiffness
        float dampeningForce = -velocity * 2.0f * Mathf.Sqrt(springConstant);  

        // our dampened spring force
        float totalSpringForce = springForce + dampeningForce;

        // V = U + A * T
        velocity += totalSpringForce * timeStep;

        // X = X0 + V * T 
        float deltaChange = velocity * timeStep;

        return current + deltaChange;
    }
}
