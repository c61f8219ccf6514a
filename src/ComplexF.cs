/*
 * Holds one single-precision complex number in mutable public fields and provides conjugation,
 * exact equality and arithmetic operators. Each operator gets its operands by value, so it changes
 * only its own copy of the left one and returns that.
 */
using System;

/// <summary>
/// Complex numbers are numbers that consist of two parts - 
///  a real part and an imaginary part. Typically ComplexF is 
///  used for holding FFT results.
/// </summary>
public struct ComplexF {
    public float Re;
    public float Im;

    public ComplexF(float real, float imaginary) {
        Re = real;
        Im = imaginary;
    }

    public static ComplexF FromRealImaginary(float real, float imaginary) {
        ComplexF cf;
        cf.Re = real;
        cf.Im = imaginary;
        return cf;
    }

    public ComplexF GetConjugate() {
        return ComplexF.FromRealImaginary(Re, -Im);
    }

    public override int GetHashCode() {
        // Equal values give equal hashes, but XOR makes swapped parts collide: (1,2) and (2,1)
        // hash alike.
        return Re.GetHashCode() ^ Im.GetHashCode();
    }

    public override bool Equals(object o) {
        if (o is ComplexF) {
            var cf = (ComplexF)o;
            return this == cf;
        }
        return false;
    }

    public static bool operator ==(ComplexF a, ComplexF b) {
        // Exact float comparison, so a NaN part makes a value unequal to itself, in Equals too.
        return a.Re == b.Re && a.Im == b.Im;
    }

    public static bool operator !=(ComplexF a, ComplexF b) {
        return a.Re != b.Re || a.Im != b.Im;
    }

    public static ComplexF operator +(ComplexF a, ComplexF b) {
        a.Re += b.Re;
        a.Im += b.Im;
        return a;
    }

    public static ComplexF operator -(ComplexF a, ComplexF b) {
        a.Re -= b.Re;
        a.Im -= b.Im;
        return a;
    }

    public static ComplexF operator *(ComplexF a, float f) {
        a.Re *= f;
        a.Im *= f;
        return a;
    }

    public static ComplexF operator *(ComplexF a, ComplexF b) {
        // Parts are cached because a.Re is overwritten before a.Im uses it; (1+2i)(3+4i) gives 3-8
        // = -5 and 4+6 = 10.
        var re = a.Re;
        var im = a.Im;
        var re2 = b.Re;
        var im2 = b.Im;

        a.Re = (re * re2) - (im * im2);
        a.Im = (re * im2) + (im * re2);
        return a;
    }

    public static ComplexF operator /(ComplexF a, float f) {
        // Division by zero throws here rather than producing infinities or NaN.
        if (f == 0.0f) {
            throw new DivideByZeroException();
        }
        a.Re /= f;
        a.Im /= f;
        return a;
    }
}
